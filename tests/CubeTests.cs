using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A rainbow party cube of the example's scene, hit by the player as the engine reports it.
/// </summary>
public class CubeTests
{
    private readonly PlayerController player = new Scene().Player;

    private void PlayerHitsCube(Vector3 velocity) =>
        player.RainbowPartyCubes[0].SendMessage("OnCollisionEnter", new Collision(player.gameObject, velocity));

    [Fact]
    public void RainbowinatorGivesWhateverHitsItOneOfItsMaterials()
    {
        PlayerHitsCube(new Vector3(1, 0, 0));

        Assert.Contains(player.Renderer.material, player.RainbowPartyCubes[0].GetComponent<Rainbowinator>().Rainbow);
    }

    [Fact]
    public void SoundPlaysHitOnceAtImpactSpeedLessOne()
    {
        PlayerHitsCube(new Vector3(3, 4, 0));

        var played = Assert.Single(AudioSource.Played);
        Assert.Same(player.RainbowPartyCubes[0].GetComponent<Sound>().Hit, played.clip);
        Assert.Equal(4, played.volume);
    }
}
