/*
 * Runs a side-scrolling obstacle course on a Rigidbody: FixedUpdate handles movement, jumping,
 * bounds and the respawn timer, while collisions drive level progress. Touching a layer 9 object
 * stores its x in xpos, the origin of the next segment, and then shows either the two choice
 * buttons or, once the choice counts total 12, the win screen. Each button raises PillarAdv or
 * PatchAdv, which unlocks abilities and obstacle tiers, and then calls Generate to build the
 * segment at xpos. Dead, DeathTimer and DeathCount are shared: OnCollisionStay sets Dead, and
 * FixedUpdate counts it down and respawns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public int Speed;
    public int JumpForce;
    public Rigidbody rb;

    /// <summary>
    /// Button labels are indexed by the current count only while it is below 8, so each array needs
    /// at least 8 entries.
    /// </summary>
    public string[] PillarTechs;
    public string[] PatchTechs;
    /// <summary>
    /// Count of choices per category; PillarAdv 3 or more gives air jumping and higher ground
    /// jumps, PatchAdv 3 or more doubles speed while alive, and a total of 12 wins.
    /// </summary>
    public int PillarAdv;
    public int PatchAdv;

    public Material DeadMaterial;
    public Material NotDeadMaterial;
    public Renderer Renderer;
    private Quaternion Rotation;

    /// <summary>
    /// Number of fixed steps a dead player stays in place before respawning.
    /// </summary>
    public int DeathTime;

    public Text PillarButtonText;
    public Text PatchButtonText;
    public Text TitleText;
    public Text InfoText;
    public Button PillarButton;
    public Button PatchButton;

    public GameObject Camera;
    public GameObject Ground;
    public GameObject Pillars;
    public GameObject HardPillars;
    public GameObject HarderPillars;
    public GameObject Spikes;
    public GameObject HardSpikes;
    public GameObject HarderSpikes;
    public GameObject LevelEnd;
    public GameObject Loose;
    public GameObject HardLoose;
    public GameObject HarderLoose;
    public GameObject Platform;
    public GameObject HardPlatform;
    public GameObject HarderPlatform;
    /// <summary>
    /// Base spawn count for each obstacle tier; the Advance methods raise it at counts 3 and 8.
    /// </summary>
    public int Freq;
    public GameObject[] RainbowPartyCubes;

    /// <summary>
    /// X of the last layer 9 contact; it is the segment origin, the respawn x and the base of both
    /// movement clamps.
    /// </summary>
    private float xpos;
    private bool Dead;
    private int DeathTimer;
    /// <summary>
    /// True from a layer 9 contact until a button is clicked; meanwhile the player is held at xpos
    /// + 3.
    /// </summary>
    private bool WaitingForButton;
    private int DeathCount;
    private float RandXPos;
    private bool Won;
    /// <summary>
    /// Set by the first party-mode Generate, after which later calls take the obstacle branch
    /// again.
    /// </summary>
    private bool Rainbow;

    private void Start()
    {
        Rotation = new Quaternion(0, 0, 0, 0);
        // Each click advances one category and builds the next segment.
        PillarButton.onClick.AddListener(AdvancePillar);
        PatchButton.onClick.AddListener(AdvancePatch);
    }

    void FixedUpdate()
    {
        // arrow movement
        if (PatchAdv >= 3 && !Dead)
        {
            // you can move as fast with spikes
            rb.AddForce(Input.GetAxis("Horizontal") * Speed * 2, 0, 0);
        }
        else
        {
            rb.AddForce(Input.GetAxis("Horizontal") * Speed, 0, 0);
        }

        // if you fall too far down
        if (rb.position.y <= -10)
        {
            // Only y is reset, so the player drops back in at the same x rather than at xpos.
            rb.MovePosition(new Vector3(rb.position.x, 15, rb.position.z));
        }

        // if you go too much to the left
        if (rb.position.x <= -20)
        {
            // Also forces z back to 0.
            rb.MovePosition(new Vector3(-17, rb.position.y, 0));
        }

        // if you get to the end (and never can move past it)
        if (rb.position.x >= xpos + 43)
        {
            // Hard wall 3 units past the LevelEnd spawned at xpos + 40; with xpos 100 the wall is
            // at 143, and zeroing x velocity stops pushing through it.
            rb.MovePosition(new Vector3(xpos + 43, rb.position.y, 0));
            rb.velocity = new Vector3(0, rb.velocity.y, 0);
        }
        else if (rb.position.x >= xpos + 3 && WaitingForButton)
        {
            // While a choice is pending the player cannot pass xpos + 3, short of the nearest
            // spawn offset of 5.5.
            rb.MovePosition(new Vector3(xpos + 3, rb.position.y, 0));
            rb.velocity = new Vector3(0, rb.velocity.y, 0);
        }

        // jump with controller or keyboard
        if (PillarAdv >= 3)
        {
            // Applied on every fixed step while held, even in the air; the ground jump is in
            // OnCollisionStay.
            if (Input.GetButton("Jump1") || Input.GetButton("Jump2"))
            {
                rb.AddForce(new Vector3(0, JumpForce / 1.5f, 0));
            }

        }


        // for deaths
        if (Dead)
        {
            DeathTimer++;
        }
        
        // Respawn after DeathTime counted steps.
        if (DeathTimer >= DeathTime)
        {
            DeathTimer = 0;
            DeathCount++;
            Dead = false;

            // undo the staying still thing
            rb.gameObject.layer = 10;
            Renderer.material = NotDeadMaterial;
            // Leaves a Loose prefab where the body lay before moving the player.
            Instantiate(Loose, this.rb.position, this.rb.rotation);
            // Restores the full rotation freeze lifted at death.
            rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            // Respawns at the segment origin, height 3, with all motion cleared.
            this.rb.MovePosition(new Vector3(xpos, 3, 0));
            this.rb.rotation = Quaternion.Euler(0, 0, 0);
            rb.velocity = new Vector3(0, 0, 0);
        }

        // move camera
        Camera.transform.position = new Vector3(rb.position.x, 9, -7);

        // quit
        if (Input.GetButton("Quit"))
            SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Builds one segment from xpos: ground centred at xpos + 20, the end marker at xpos + 40, then
    /// random-x spawns for each unlocked tier, or party cubes on the first call after winning.
    /// </summary>
    private void Generate()
    {
        // landing pad
        Instantiate(Ground, new Vector3(xpos + 20, -1, 0), Rotation);
        Instantiate(LevelEnd, new Vector3(xpos + 40, -0.5f, 0), Rotation);
        if (!Won || Rainbow)
        {
            // pillars
            if (PillarAdv >= 1 && PillarAdv < 4)
            {
                // The int overload returns Freq or Freq + 1, and this bound is drawn again on
                // every loop check.
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(Pillars, new Vector3(RandXPos, 1, 0), Rotation);
                }
            }
            if (PillarAdv >= 2)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HardPillars, new Vector3(RandXPos, 1, 0), Rotation);
                }
            }
            if (PillarAdv >= 4)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HarderPillars, new Vector3(RandXPos, 1, 0), Rotation);
                }
            }

            //spikes
            if (PatchAdv >= 1)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    // Each spike tier narrows the x range by one unit per side (6.5 to 33.5, 7.5
                    // to 32.5, 8.5 to 31.5) and sits higher.
                    RandXPos = xpos + Random.Range(6.5f, 33.5f);
                    Instantiate(Spikes, new Vector3(RandXPos, 0.5f, 0), Rotation);
                }
            }
            if (PatchAdv >= 2)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(7.5f, 32.5f);
                    Instantiate(HardSpikes, new Vector3(RandXPos, 1, 0), Rotation);
                }
            }
            if (PatchAdv >= 4)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(8.5f, 31.5f);
                    Instantiate(HarderSpikes, new Vector3(RandXPos, 2, 0), Rotation);
                }
            }

            // cannonballs
            if (PillarAdv >= 5 && PillarAdv < 7)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(Loose, new Vector3(RandXPos, Random.Range(1, 10), 0), Rotation);
                }
            }
            if (PillarAdv >= 6)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HardLoose, new Vector3(RandXPos, Random.Range(1, 10), 0), Rotation);
                }
            }
            if (PillarAdv >= 7)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HarderLoose, new Vector3(RandXPos, Random.Range(1, 10), 0), Rotation);
                }
            }

            // platforms
            if (PatchAdv >= 5)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(Platform, new Vector3(RandXPos, Random.Range(10, 12), 0), Rotation);
                }
            }
            if (PatchAdv >= 6)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HardPlatform, new Vector3(RandXPos, Random.Range(10, 12), 0), Rotation);
                }
            }
            if (PatchAdv >= 7)
            {
                for (int i = 0; i < Random.Range(Freq, Freq + 2); i++)
                {
                    RandXPos = xpos + Random.Range(5.5f, 34.5f);
                    Instantiate(HarderPlatform, new Vector3(RandXPos, Random.Range(10, 12), 0), Rotation);
                }
            }
        }
        else
        {
            // party mode
            int i = 50;
            Rainbow = true;
            if (DeathCount == 0)
            {
                i = 500;
            }
            else if (DeathCount <= 25)
            {
                i = 100;
            }
            else if(DeathCount >= 200)
            {
                i = 2;
            }
            else if (DeathCount >= 100)
            {
                i = 25;
            }
            for (int j = 0; j < i; j++)
            {
                // Cubes spread to xpos + 44.5, past the wall at xpos + 43.
                RandXPos = xpos + Random.Range(10.0f, 44.5f);
                Instantiate(RainbowPartyCubes[Random.Range(0, RainbowPartyCubes.Length)], new Vector3(RandXPos, Random.Range(1, 10), 0), Rotation);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Ignored while dead, so a corpse cannot trigger progress.
        if(collision.gameObject.layer == 9 && !Dead)
        {
            // Won makes the win branch run once.
            if(PillarAdv + PatchAdv == 12 && !Won)
            {
                Won = true;
                TitleText.text = "You win!";
                if (DeathCount == 0)
                {
                    InfoText.text = "You didn't need to sacrifice yourself at all.\nNow this game is irrelevant to the theme!\nHave ALL the rainbow party cubes!";
                }
                else if (DeathCount == 1)
                {
                    InfoText.text = "You only sacrificed yourself 1 time. That's really good!\nHave some extra rainbow party cubes!";
                }
                else if (DeathCount <= 25)
                {
                    InfoText.text = "You only sacrificed yourself " +DeathCount + " times. That's really good!\nHave some extra rainbow party cubes!";
                }
                else if(DeathCount >= 200)
                {
                    InfoText.text = "You sacrificed yourself " + DeathCount + " times. What a waste!";
                }
                else if (DeathCount >= 100)
                {
                    InfoText.text = "You sacrificed yourself " + DeathCount + " times.\nHave some rainbow party cubes!";
                }
                else
                {
                    InfoText.text = "You sacrificed yourself " + DeathCount + " times. Good job!\nHave some rainbow party cubes!";
                }
                // The party segment is built at the touched object's x.
                xpos = collision.transform.position.x;
                Generate();
            }
            else
            {
                if (PillarAdv == 0 && PatchAdv == 0)
                {
                    InfoText.text = "Use WASD or arrow keys to move.\n Jump with W, up or space.\nChoose a new obstacle to put into the next level.";
                }
                else
                {
                    InfoText.text = string.Empty;
                }
                // With PillarAdv 2 and PatchAdv 3 this shows "Level 6/12".
                TitleText.text = "Level " + (PillarAdv + PatchAdv + 1).ToString() + "/12";
                // A category at 8 keeps its button hidden, leaving only the other choice.
                if(PillarAdv < 8)
                {
                    PillarButton.gameObject.SetActive(true);
                    PillarButtonText.text = PillarTechs[PillarAdv];
                }
                if(PatchAdv < 8)
                {
                    PatchButton.gameObject.SetActive(true);
                    PatchButtonText.text = PatchTechs[PatchAdv];
                }
                WaitingForButton = true;

                // Generate, called from the button handler, builds from this x.
                xpos = collision.transform.position.x;
            }
        }
    }

    /// <summary>
    /// Called when PillarButton is clicked; Start adds it as the button's listener.
    /// </summary>
    private void AdvancePillar()
    {
        PillarAdv++;
        WaitingForButton = false;
        InfoText.text = string.Empty;
        TitleText.text = string.Empty;
        // Freq rises by 1 at the third pillar choice and by 2 at the eighth, which affects every
        // tier from the next Generate on.
        if (PillarAdv == 3)
        {
            Freq += 1;
        }
        if(PillarAdv == 8)
        {
            Freq += 2;
        }
        // Both buttons hide, so each level allows one choice.
        PillarButton.gameObject.SetActive(false);
        PatchButton.gameObject.SetActive(false);
        Generate();
    }

    private void AdvancePatch()
    {
        PatchAdv++;
        WaitingForButton = false;
        InfoText.text = string.Empty;
        TitleText.text = string.Empty;
        // Patch choices raise Freq more: by 2 at 3 and by 3 at 8.
        if (PatchAdv == 3)
        {
            Freq += 2;
        }
        if (PatchAdv == 8)
        {
            Freq += 3;
        }
        PillarButton.gameObject.SetActive(false);
        PatchButton.gameObject.SetActive(false);
        Generate();
    }

    private void OnCollisionStay(Collision collision)
    {
        // jump!
        if (Input.GetButton("Jump1") || Input.GetButton("Jump2"))
        {
            // Any contact counts as ground; with JumpForce 10 this sets y velocity to 15 after
            // three pillar choices.
            if(PillarAdv >= 3)
            {
                rb.velocity = new Vector3(rb.velocity.x, JumpForce * 1.5f, rb.velocity.z);
            }
            else
            {
                rb.velocity = new Vector3(rb.velocity.x, JumpForce, rb.velocity.z);
            }
          
        }

        // make you die if you're on the loos platform at the wrong time
        if (collision.gameObject.layer == 8)
        {
            // Dead stays true until FixedUpdate's timer respawns; repeated contacts only reapply
            // the same state.
            Dead = true;

            // get nondestructable and show as dead
            rb.gameObject.layer = 0;
            Renderer.material = DeadMaterial;
            // Z rotation is left free so the body can tip over while dead.
            rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
    }
}
