/*
 * Builds the scene a PlayerController runs in and plays the engine's part through text commands.
 * The constructor clears the shared static records, wires every field the controller needs and
 * makes a named original for each obstacle field, and only then sends Start. Run turns one command
 * into input changes, FixedUpdate steps, collision messages or clicks, and Report prints the
 * result. Because those records are static, a new Scene wipes whatever an earlier one recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the Unity scene would hold, with the inspector's values, and the engine's calls into it.
/// </summary>
public class Scene
{
    /// <summary>
    /// Program prints this whenever Run returns false, so it lists every command that Run's switch
    /// accepts.
    /// </summary>
    public const string Commands = "commands: axis V | press NAME | release NAME | step N | touch end | touch ground"
        + " | touch loose | click pillar | click patch | bump V";

    public readonly PlayerController Player;
    /// <summary>
    /// FirstGround and FirstEnd are built directly rather than through Instantiate, so they never
    /// appear in Object.Spawned; the touch commands fall back to them until a stage spawns its own
    /// Ground and LevelEnd.
    /// </summary>
    private readonly GameObject FirstGround = new GameObject("Ground");
    private readonly GameObject FirstEnd = new GameObject("LevelEnd") { layer = 9 };

    public Scene()
    {
        // The engine starts each scene afresh.
        Object.Spawned.Clear();
        Input.Axes.Clear();
        Input.Held.Clear();
        AudioSource.Played.Clear();
        SceneManager.Loaded.Clear();

        var body = new GameObject("Player") { layer = 10 };
        Player = body.AddComponent<PlayerController>();
        Player.rb = body.AddComponent<Rigidbody>();
        Player.Renderer = body.AddComponent<Renderer>();
        // The renderer and NotDeadMaterial share one instance, which lets the tests check the
        // material with Assert.Same after a respawn.
        Player.NotDeadMaterial = Player.Renderer.material = new Material { name = "NotDead" };
        Player.DeadMaterial = new Material { name = "Dead" };
        Player.Camera = new GameObject("Camera");
        Player.TitleText = new GameObject("Title").AddComponent<Text>();
        Player.InfoText = new GameObject("Info").AddComponent<Text>();
        // Each button starts hidden, and its Text lives on a separate object; the controller is
        // handed both through these fields.
        Player.PillarButton = NewButton(out Player.PillarButtonText);
        Player.PatchButton = NewButton(out Player.PatchButtonText);

        // The first stage: its ground and its end, with the player left of the end.
        FirstGround.transform.position = new Vector3(-20, -1, 0);
        FirstEnd.transform.position = new Vector3(0, -0.5f, 0);
        Player.rb.position = new Vector3(-15, 0.5f, 0);

        // Gives each public GameObject field except Camera, which was set above, a fresh object
        // named after the field. Instantiate copies keep that name and layer, so spawned copies
        // can be found by field name. LevelEnd gets layer 9 like FirstEnd, a name ending in Loose
        // gets 8 and the rest get 0, so a field HardLoose would get 8.
        foreach (var field in typeof(PlayerController).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name != "Camera"))
        {
            field.SetValue(Player, new GameObject(field.Name) { layer = field.Name == "LevelEnd" ? 9 : field.Name.EndsWith("Loose") ? 8 : 0 });
        }
        var rainbow = new[] { "Red", "Orange", "Yellow", "Green", "Blue", "Violet" }.Select(name => new Material { name = name }).ToArray();
        Player.RainbowPartyCubes = Enumerable.Range(0, 3).Select(_ => NewPartyCube(rainbow)).ToArray();

        Player.Speed = 10;
        Player.JumpForce = 8;
        Player.DeathTime = 100;
        Player.Freq = 2;
        // Each track has eight entries, and the tests expect a track's button to stay hidden once
        // it has eight picks.
        Player.PillarTechs = new[] { "Pillars", "Hard pillars", "Higher jump, more of each obstacle",
            "Harder pillars, no plain pillars", "Cannonballs", "Hard cannonballs", "Harder cannonballs, no plain cannonballs", "More of each obstacle" };
        Player.PatchTechs = new[] { "Spikes", "Hard spikes", "Twice the speed, more of each obstacle", "Harder spikes",
            "Falling platforms", "Hard platforms", "Harder platforms", "More of each obstacle" };

        body.SendMessage("Start");
    }

    private static Button NewButton(out Text text)
    {
        text = new GameObject("Text").AddComponent<Text>();
        var button = new GameObject("Button").AddComponent<Button>();
        button.gameObject.SetActive(false);
        return button;
    }

    private static GameObject NewPartyCube(Material[] rainbow)
    {
        var cube = new GameObject("RainbowPartyCube");
        cube.AddComponent<Rainbowinator>().Rainbow = rainbow;
        var sound = cube.AddComponent<Sound>();
        sound.Audio = cube.AddComponent<AudioSource>();
        sound.Hit = new AudioClip { name = "Hit" };
        return cube;
    }

    /// <summary>
    /// The newest spawned object of that name, else the given one.
    /// </summary>
    private static GameObject Newest(string name, GameObject otherwise) => Object.Spawned.LastOrDefault(o => o.name == name) ?? otherwise;

    /// <summary>
    /// Does one command; false when it is not known.
    /// </summary>
    public bool Run(string command)
    {
        // Splits off the first word and keeps the rest as one argument, so "press Jump 1" presses
        // a button named "Jump 1". A blank line gives no words, so no case matches and Run returns
        // false.
        var words = command.Trim().Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
        var arg = words.Length == 2 ? words[1].Trim() : "";
        var body = Player.gameObject;
        // The word and argument are matched together, so a number that does not parse fails its
        // when guard and falls through to false.
        switch ((words.FirstOrDefault(), arg))
        {
            case ("axis", _) when float.TryParse(arg, out var axis):
                Input.Axes["Horizontal"] = axis;
                return true;
            case ("press", _):
                Input.Held.Add(arg);
                return true;
            case ("release", _):
                Input.Held.Remove(arg);
                return true;
            case ("step", _) when int.TryParse(arg, out var steps):
                // Stepping stops early once a scene load is recorded, and a step count of zero or
                // less does nothing.
                for (int i = 0; i < steps && SceneManager.Loaded.Count == 0; i++)
                {
                    body.SendMessage("FixedUpdate");
                    // Nothing else moves the body, so each step is FixedUpdate followed by
                    // position += velocity × fixedDeltaTime; with velocity (5, 0, 0) the body
                    // moves 0.1 along x.
                    var (p, v, dt) = (Player.rb.position, Player.rb.velocity, Time.fixedDeltaTime);
                    Player.rb.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z + v.z * dt);
                }
                return true;
            case ("touch", "end"):
                // The collision is with the newest spawned LevelEnd, else FirstEnd, and the
                // player's own velocity is reported as the relative velocity.
                body.SendMessage("OnCollisionEnter", new Collision(Newest("LevelEnd", FirstEnd), Player.rb.velocity));
                return true;
            case ("touch", "ground"):
                body.SendMessage("OnCollisionStay", new Collision(Newest("Ground", FirstGround), Player.rb.velocity));
                return true;
            case ("touch", "loose"):
                body.SendMessage("OnCollisionStay", new Collision(Player.Loose, Player.rb.velocity));
                return true;
            case ("click", "pillar"):
                return Click(Player.PillarButton);
            case ("click", "patch"):
                return Click(Player.PatchButton);
            case ("bump", _) when float.TryParse(arg, out var speed):
                // When no party cube has been spawned, Newest returns null and nothing is sent,
                // but the command still counts as known.
                Newest("RainbowPartyCube", null)?.SendMessage("OnCollisionEnter", new Collision(body, new Vector3(speed, 0, 0)));
                return true;
        }
        return false;
    }

    /// <summary>
    /// A click only reaches a button that is shown.
    /// </summary>
    private static bool Click(Button button)
    {
        if (button.gameObject.activeSelf)
        {
            button.onClick.Invoke();
        }
        return true;
    }

    /// <summary>
    /// The player, the texts, the buttons, what was spawned, and what was played or loaded since the
    /// last report.
    /// </summary>
    public string Report()
    {
        // Spawned is never cleared, so these counts cover everything since the scene began; Played
        // is cleared below, so each report shows only new sounds.
        var spawned = Object.Spawned.GroupBy(o => o.name).Select(g => g.Key + " " + g.Count());
        var played = string.Join(", ", AudioSource.Played.Select(p => p.clip.name + " at " + p.volume.ToString("F2")));
        AudioSource.Played.Clear();
        return $"player at {Player.rb.position}, velocity {Player.rb.velocity}, material {Player.Renderer.material.name}\n"
            + $"title: {Player.TitleText.text} | info: {Player.InfoText.text?.Replace("\n", " ")}\n"
            + $"pillar button: {ButtonText(Player.PillarButton, Player.PillarButtonText)}"
            + $" | patch button: {ButtonText(Player.PatchButton, Player.PatchButtonText)}\n"
            + $"spawned: {string.Join(", ", spawned)}\n"
            + $"played: {played} | scene loaded: {string.Join(", ", SceneManager.Loaded)}";
    }

    private static string ButtonText(Button button, Text text) => button.gameObject.activeSelf ? text.text : "hidden";
}
