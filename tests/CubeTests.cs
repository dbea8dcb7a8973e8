using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CubeTests
{
    [Fact]
    public void RainbowinatorGivesWhateverHitsItOneOfItsMaterials()
    {
        var rainbow = new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
        var cube = new GameObject("Cube");
        cube.AddComponent<Rainbowinator>().Rainbow = rainbow;
        var other = new GameObject("Player");
        var renderer = other.AddComponent<Renderer>();

        cube.SendMessage("OnCollisionEnter", new Collision(other, new Vector3(1, 0, 0)));

        Assert.Contains(renderer.material, rainbow);
    }

    [Fact]
    public void SoundPlaysHitOnceAtImpactSpeedLessOne()
    {
        AudioSource.Played.Clear();
        var cube = new GameObject("Cube");
        var sound = cube.AddComponent<Sound>();
        sound.Audio = cube.AddComponent<AudioSource>();
        sound.Hit = new AudioClip { name = "Hit" };

        cube.SendMessage("OnCollisionEnter", new Collision(new GameObject("Player"), new Vector3(3, 4, 0)));

        var played = Assert.Single(AudioSource.Played);
        Assert.Same(sound.Hit, played.clip);
        Assert.Equal(4, played.volume);
    }
}
