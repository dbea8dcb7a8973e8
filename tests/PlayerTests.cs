/*
 * Checks the PlayerController through the example's Scene. Each test either sends commands through
 * Scene.Run or sets fields and the body directly, then reads the controller, the body and the
 * shared records of spawned objects and loaded scenes. Expected numbers come from the scene's
 * values (Speed 10, JumpForce 8, DeathTime 100, Freq 2) and the 0.02 step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The player's jobs, through the example's scene and its commands.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own Scene and freshly
    /// cleared records.
    /// </summary>
    private readonly Scene scene = new Scene();
    private PlayerController Player => scene.Player;
    private Rigidbody Body => scene.Player.rb;

    /// <summary>
    /// Asserts that every command is known, so a mistyped command fails the test instead of being
    /// ignored.
    /// </summary>
    private void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(scene.Run(command));
        }
    }

    private static bool Shown(Button button) => button.gameObject.activeSelf;

    private static GameObject[] Spawned(string name) => Object.Spawned.Where(o => o.name == name).ToArray();

    [Fact]
    public void AxisPushesThePlayerAndTheCameraFollows()
    {
        // The expected 10 × 10 × 0.02 = 2 means each step adds Speed × axis × fixedDeltaTime; the
        // camera should track x at a fixed y of 9 and z of -7.
        Run("axis 1", "step 10");

        Assert.Equal(10 * Player.Speed * Time.fixedDeltaTime, Body.velocity.x, 0.001f);
        Assert.True(Body.position.x > -15);
        var camera = Player.Camera.transform.position;
        Assert.Equal(Body.position.x, camera.x, 0.05f);
        Assert.Equal((9f, -7f), (camera.y, camera.z));
    }

    [Fact]
    public void TheFourBoundsPutThePlayerBack()
    {
        // Each case is a single step, so Run's move by velocity is folded into the results: the
        // body ends exactly at 43 only because the x velocity is zeroed before that move. After a
        // stage end, the test expects x 10 to go to 3.
        Body.position = new Vector3(-5, -10, 0);
        Run("step 1");
        Assert.Equal(15, Body.position.y);

        Body.position = new Vector3(-20, 2, 3);
        Run("step 1");
        Assert.Equal((-17f, 0f), (Body.position.x, Body.position.z));

        Body.position = new Vector3(50, 2, 0);
        Body.velocity = new Vector3(5, 0, 0);
        Run("step 1");
        Assert.Equal((43f, 0f), (Body.position.x, Body.velocity.x));

        Run("touch end");
        Body.position = new Vector3(10, 2, 0);
        Run("step 1");
        Assert.Equal(3, Body.position.x);
    }

    [Fact]
    public void SpeedDoublesFromTheThirdPatchPickWhileAlive()
    {
        // With three patch picks, one step adds 2 × 10 × 0.02 = 0.4; after dying on the loose
        // platform, a step adds only 0.2.
        Player.PatchAdv = 3;
        Run("axis 1", "step 1");
        Assert.Equal(2 * Player.Speed * Time.fixedDeltaTime, Body.velocity.x, 0.001f);

        Body.velocity = new Vector3(0, 0, 0);
        Run("touch loose", "step 1");
        Assert.Equal(Player.Speed * Time.fixedDeltaTime, Body.velocity.x, 0.001f);
    }

    [Fact]
    public void JumpSetsTheVerticalVelocityOnlyWhileTouching()
    {
        // Jump2 stays held across commands, and the jump comes from the touch alone, with no step
        // in between.
        Run("press Jump2", "step 1");
        Assert.Equal(0, Body.velocity.y);

        Run("touch ground");
        Assert.Equal(Player.JumpForce, Body.velocity.y);
    }

    [Fact]
    public void JumpIsHigherAndHeldFromTheThirdPillarPick()
    {
        // With three pillar picks the jump is 1.5 × 8 = 12, and one more step with Jump1 still
        // held adds 8 / 1.5 × 0.02 ≈ 0.107.
        Player.PillarAdv = 3;
        Run("press Jump1", "touch ground");
        Assert.Equal(1.5f * Player.JumpForce, Body.velocity.y);

        Run("step 1");
        Assert.Equal(1.5f * Player.JumpForce + Player.JumpForce / 1.5f * Time.fixedDeltaTime, Body.velocity.y, 0.001f);
    }

    [Fact]
    public void StageEndShowsTheLevelAndTheNextObstacleOfEachTrack()
    {
        // The level shown is the total picks plus one, out of twelve, so two pillar picks and one
        // patch pick give Level 4/12; each button names the tech at its track's pick count.
        Run("touch end");
        Assert.Equal("Level 1/12", Player.TitleText.text);
        Assert.StartsWith("Use WASD", Player.InfoText.text);
        Assert.Equal(Player.PillarTechs[0], Player.PillarButtonText.text);
        Assert.Equal(Player.PatchTechs[0], Player.PatchButtonText.text);

        Player.PillarAdv = 2;
        Player.PatchAdv = 1;
        Run("touch end");
        Assert.Equal("Level 4/12", Player.TitleText.text);
        Assert.Equal("", Player.InfoText.text);
        Assert.True(Shown(Player.PillarButton) && Shown(Player.PatchButton));
        Assert.Equal(Player.PillarTechs[2], Player.PillarButtonText.text);
        Assert.Equal(Player.PatchTechs[1], Player.PatchButtonText.text);
    }

    [Fact]
    public void TrackButtonStaysHiddenOnceItHasEightPicks()
    {
        Player.PatchAdv = 8;
        Run("touch end");

        Assert.True(Shown(Player.PillarButton));
        Assert.False(Shown(Player.PatchButton));
    }

    [Fact]
    public void StageEndTouchedWhileDeadDoesNothing()
    {
        Run("touch loose", "touch end");

        Assert.Null(Player.TitleText.text);
        Assert.False(Shown(Player.PillarButton) || Shown(Player.PatchButton));
    }

    [Fact]
    public void DyingOnALoosePlatformRespawnsAndLeavesTheBody()
    {
        // Checks both edges of DeathTime: after 99 of 100 steps the body is still dead. The 100th
        // step restores it at (0, 3, 0) on layer 10 and leaves one spawned Loose copy where the
        // body last stood.
        Body.velocity = new Vector3(1, 0, 0);
        Run("touch loose");
        Assert.Same(Player.DeadMaterial, Player.Renderer.material);
        Assert.Equal(0, Player.gameObject.layer);
        Assert.False(Body.constraints.HasFlag(RigidbodyConstraints.FreezeRotationZ));

        Run("step " + (Player.DeathTime - 1));
        Assert.Same(Player.DeadMaterial, Player.Renderer.material);
        var lastPosition = Body.position;
        Run("step 1");

        Assert.Same(Player.NotDeadMaterial, Player.Renderer.material);
        Assert.Equal(10, Player.gameObject.layer);
        Assert.Equal(new Vector3(0, 3, 0), Body.position);
        Assert.Equal(new Vector3(0, 0, 0), Body.velocity);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, Body.constraints);
        var left = Assert.Single(Object.Spawned);
        Assert.Equal(("Loose", lastPosition), (left.name, left.transform.position));
    }

    [Fact]
    public void HoldingQuitLoadsTheMenu()
    {
        Run("step 1");
        Assert.Empty(SceneManager.Loaded);

        // Scene.Run stops stepping at the first recorded load, so one entry is all that the five
        // held steps can give.
        Run("press Quit", "step 5");
        Assert.Equal(new[] { "menu" }, SceneManager.Loaded);
    }

    [Fact]
    public void ClickingAButtonAddsThePickAndBuildsTheNextStage()
    {
        // The click builds the next stage: one Ground, a LevelEnd at x 40, and 2 or 3 pillars
        // between x 5.5 and 34.5. A body at x 10 is expected to stay put.
        Run("touch end", "click pillar");

        Assert.Equal(1, Player.PillarAdv);
        Assert.False(Shown(Player.PillarButton) || Shown(Player.PatchButton));
        Assert.Equal(("", ""), (Player.TitleText.text, Player.InfoText.text));
        Body.position = new Vector3(10, 0.5f, 0);
        Run("step 1");
        Assert.Equal(10, Body.position.x);
        Assert.Single(Spawned("Ground"));
        Assert.Equal(new Vector3(40, -0.5f, 0), Assert.Single(Spawned("LevelEnd")).transform.position);
        var pillars = Spawned("Pillars");
        Assert.InRange(pillars.Length, Player.Freq, Player.Freq + 1);
        Assert.All(pillars, pillar => Assert.InRange(pillar.transform.position.x, 5.5f, 34.5f));
    }

    [Theory]
    [InlineData(0, 0, "click pillar", "Pillars")]
    [InlineData(3, 0, "click pillar", "HardPillars HarderPillars")]
    [InlineData(0, 3, "click patch", "Spikes HardSpikes HarderSpikes")]
    [InlineData(6, 5, "click pillar", "HardPillars HarderPillars Spikes HardSpikes HarderSpikes HardLoose HarderLoose Platform")]
    [InlineData(5, 6, "click patch", "HardPillars HarderPillars Spikes HardSpikes HarderSpikes Loose Platform HardPlatform HarderPlatform")]
    public void PicksBringAndStopHazardTiers(int pillarAdv, int patchAdv, string click, string tiers)
    {
        // The click adds one pick before the stage is built, and the comparison is ordered, so the
        // names are listed in first-spawn order after Ground and LevelEnd.
        Player.PillarAdv = pillarAdv;
        Player.PatchAdv = patchAdv;
        Run("touch end", click);

        Assert.Equal(("Ground LevelEnd " + tiers).Split(' '), Object.Spawned.Select(o => o.name).Distinct());
    }

    [Theory]
    [InlineData("click pillar", 1, 0)]
    [InlineData("click pillar", 2, 1)]
    [InlineData("click pillar", 7, 2)]
    [InlineData("click patch", 2, 2)]
    [InlineData("click patch", 7, 3)]
    public void FreqRisesAtTheThirdAndEighthPickOfATrack(string click, int picks, int rise)
    {
        // Both tracks get the same count and the click adds one, so 2 picks checks reaching the
        // third pick of the clicked track and 7 checks reaching the eighth.
        Player.PillarAdv = Player.PatchAdv = picks;
        var freq = Player.Freq;
        Run("touch end", click);

        Assert.Equal(freq + rise, Player.Freq);
    }

    [Fact]
    public void TwelvePicksWinAndThrowTheParty()
    {
        // Six picks on each track make twelve, so this stage end is the win: 500 party cubes and
        // no hazards.
        Player.PillarAdv = Player.PatchAdv = 6;
        Run("touch end");

        Assert.Equal("You win!", Player.TitleText.text);
        Assert.StartsWith("You didn't need to sacrifice yourself at all.", Player.InfoText.text);
        Assert.Equal(500, Spawned("RainbowPartyCube").Length);
        Assert.Equal(new[] { "Ground", "LevelEnd", "RainbowPartyCube" }, Object.Spawned.Select(o => o.name).Distinct());
    }

    [Theory]
    [InlineData(1, "You only sacrificed yourself 1 time. That's really good!", 100)]
    [InlineData(26, "You sacrificed yourself 26 times. Good job!", 50)]
    [InlineData(100, "You sacrificed yourself 100 times.\nHave", 25)]
    [InlineData(200, "You sacrificed yourself 200 times. What a waste!", 2)]
    public void DeathsSetTheWinMessageAndTheParty(int deaths, string message, int cubes)
    {
        // A DeathTime of 1 lets one loose touch and one step make a full death and respawn, so
        // each pass of the loop is one death.
        Player.DeathTime = 1;
        for (int i = 0; i < deaths; i++)
        {
            Run("touch loose", "step 1");
        }
        Player.PillarAdv = Player.PatchAdv = 6;
        Run("touch end");

        Assert.StartsWith(message, Player.InfoText.text);
        Assert.Equal(cubes, Spawned("RainbowPartyCube").Length);
    }

    [Fact]
    public void AfterThePartyStageEndsDoNotWinAgainAndHazardsReturn()
    {
        Player.PillarAdv = Player.PatchAdv = 6;
        // Spawned is never cleared, so the 500 party cubes still count when the clicked stage
        // brings hazards back.
        Run("touch end", "touch end");
        Assert.NotEqual("You win!", Player.TitleText.text);

        Run("click pillar");
        Assert.Equal(500, Spawned("RainbowPartyCube").Length);
        Assert.NotEmpty(Spawned("HardPillars"));
    }
}
