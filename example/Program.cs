// The start: does Unity's part for the game's scripts on top of the engine stand-in. The scenes are
// Unity files that are not written here, so Layout lays out the named objects that the scripts look up;
// commands, one a line on standard input, load scenes, run frames and feed input (see the README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using GoogleMobileAds.Api;

public static class Program
{
    // the build order: Opening 0, Credits 1, Config 2 (stage 0), Stage1 … Stage11 = 3 … 13
    static readonly string[] scenes = new[] { "Opening", "Credits", "Config" }.Concat(Enumerable.Range(1, 11).Select(n => "Stage" + n)).ToArray();
    // where each stage's rings end: its goal (Config is endless: x 1000)
    static readonly int[] ringsUpTo = { 1000, 1959, 1703, 1600, 1960, 1773, 2208, 1618, 1475, 2360, 4970, 3000 };

    /// <summary>
    /// The static constructor runs before any member of Program is first used, so tests that call
    /// Command directly still get the build order and layout registered with Host before the first
    /// scene loads.
    /// </summary>
    static Program()
    {
        Host.buildScenes = scenes;
        Host.layout = Layout;
    }

    public static void Main()
    {
        string line;
        // ReadLine gives null at the end of input, which ends the run; blank lines are skipped
        // because splitting them would leave no first word to switch on.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() != "") Command(line, Console.Out);
        }
    }

    public static void Command(string line, TextWriter output)
    {
        // RemoveEmptyEntries lets words be separated by any number of spaces, so "play  4" still
        // reads as two words.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "load":
                SceneManager.LoadScene(w[1]);
                break;
            case "play":
                // at 60 frames a second with the Vertical axis held, until the player stops
                Input.axes["Vertical"] = w.Length > 2 ? Number(w[2]) : 0f;
                // The player is looked up once, before the loop; in Opening or Credits there is
                // none, and the command just runs its full count of frames.
                GameObject player = GameObject.Find("Player");
                // The frame count is the seconds times 60, rounded: "play 4" runs 240 frames, and
                // "play 0.02" gives 1.2, which rounds to 1 frame.
                for (int frame = (int)Math.Round(Number(w[1]) * 60); frame > 0; frame--)
                {
                    Host.Frame(1f / 60f);
                    // The loop stops early after any frame that leaves the player's horizontal
                    // velocity at exactly 0, so a long play such as "play 100" ends once the
                    // player has stopped.
                    if (player != null && player.GetComponent<Rigidbody2D>().velocity.x == 0f) break;
                }
                break;
            case "touch":
                // At most one finger is ever down: the list is emptied first, and "none" leaves it
                // empty; the phase word is matched ignoring case, so "began" gives
                // TouchPhase.Began.
                Input.touches.Clear();
                if (w[1] != "none")
                {
                    Input.touches.Add(new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(Number(w[2]), Number(w[3])) });
                }
                // This is set by every touch command, so "touch none" also clears the over-UI
                // mark.
                EventSystem.current.pointerOverUI = w.Length > 4 && w[4] == "ui";
                break;
            case "click":
                // OnClick goes to every script on the named object; an object whose scripts lack
                // OnClick does nothing.
                GameObject.Find(w[1]).SendMessage("OnClick");
                break;
            case "slider":
                // ConfigSlider is laid out only in Config (stage 0), so this command works only
                // there.
                GameObject.Find("ConfigSlider").GetComponent<Slider>().value = Number(w[1]);
                break;
            case "show":
                Show(output);
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.02" parse with a decimal point whatever the machine's
        // locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Show(TextWriter o)
    {
        o.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            Vector3 p = player.GetComponent<Transform>().position;
            o.WriteLine(FormattableString.Invariant($"player: {p.x:0.###} {p.y:0.###}"));
        }
        foreach (string name in new[] { "Combo Text", "Percent", "Clear Rings" })
        {
            if (GameObject.Find(name) != null) o.WriteLine(name + ": " + GameObject.Find(name).GetComponent<Text>().text);
        }
        foreach (string name in new[] { "Clear Canvas", "Retry Canvas" })
        {
            if (GameObject.Find(name) != null) o.WriteLine(name + ": " + (GameObject.Find(name).GetComponent<Canvas>().enabled ? "on" : "off"));
        }
        GameObject[] rings = GameObject.FindGameObjectsWithTag("Ring");
        if (rings.Length > 0)
        {
            // A ring counts as white when its material's red channel is above 0.5, which separates
            // Color.white (1) from Color.black (0).
            int white = rings.Count(r => r.GetComponent<Renderer>().material.color.r > 0.5f);
            o.WriteLine($"rings: {white} white, {rings.Length - white} black");
        }
        if (GameObject.Find("TrailWhite") != null)
        {
            o.WriteLine(FormattableString.Invariant($"trail: {GameObject.Find("TrailWhite").GetComponent<TrailRenderer>().time}"));
        }
        o.WriteLine("ads shown: " + InterstitialAd.shown);
        o.WriteLine("ClearedStage: " + PlayerPrefs.GetInt("ClearedStage"));
        if (GameObject.Find("GameController") != null)
        {
            // The stage read from GameController picks the save keys, so Stage3 prints Percentage3
            // and RingCount3.
            int stage = GameObject.Find("GameController").GetComponent<GameController>().stage;
            o.WriteLine($"Percentage{stage}: {PlayerPrefs.GetInt("Percentage" + stage)}");
            o.WriteLine($"RingCount{stage}: {PlayerPrefs.GetInt("RingCount" + stage)}");
        }
        o.WriteLine(FormattableString.Invariant($"Speed: {PlayerPrefs.GetFloat("Speed")}"));
    }

    // what each scene holds, as Unity's scene files would
    static void Layout(string scene)
    {
        if (scene == "Opening")
        {
            new GameObject("Opening", typeof(Opening));
            new GameObject("Credit", typeof(CreditButton));
            return;
        }
        if (scene == "Credits")
        {
            new GameObject("Back", typeof(CreditButton));
            new GameObject("Developer", typeof(DeveloperButton));
            return;
        }
        // Opening and Credits have already returned, so stage is the build index minus 2: Config
        // at 2 gives 0, Stage1 at 3 gives 1, and Stage11 at 13 gives 11.
        int stage = Array.IndexOf(scenes, scene) - 2;
        // The stage is set while the layout runs, before Host.Load sends Awake and Start, so the
        // scripts can read it in either one.
        new GameObject("GameController", typeof(GameController)).GetComponent<GameController>().stage = stage;
        Put("Main Camera", 0f, 0f, typeof(Camera), typeof(AudioSource)).GetComponent<Transform>().position += new Vector3(0f, 0f, -10f);
        // The player is the only object laid out with a Rigidbody2D, so it is the only body that
        // Host.Frame tests for overlaps and sends OnTriggerEnter2D.
        Put("Player", -3.24f, 0f, typeof(NewBehaviourScript), typeof(Rigidbody2D), typeof(BoxCollider2D));
        new GameObject("Wall");
        new GameObject("TrailWhite", typeof(TrailRenderer));
        new GameObject("TrailBlack", typeof(TrailRenderer));
        new GameObject("Finger", typeof(SpriteRenderer));
        new GameObject("Combo Text", typeof(RectTransform), typeof(Text), typeof(TypefaceAnimator));
        new GameObject("Clear Canvas", typeof(Canvas)).GetComponent<Canvas>().enabled = false;
        new GameObject("Retry Canvas", typeof(Canvas)).GetComponent<Canvas>().enabled = false;
        // off to the side until they slide in
        Put("Clear Rings", 1200f, 0f, typeof(RectTransform), typeof(Text));
        Put("Conglaturations", 1200f, 200f, typeof(RectTransform), typeof(Text));
        Put("Percent", 1200f, 0f, typeof(RectTransform), typeof(Text));
        Put("Retry", 1200f, -200f, typeof(RectTransform), typeof(RetryButton));
        // There is a ring every 100 units from x 100 up to the goal, including the goal itself:
        // Stage3 (1600) gets 16 rings, Stage1 (1959) gets 19, and Config (1000) gets 10.
        for (int x = 100; x <= ringsUpTo[stage]; x += 100)
        {
            Put("Ring", x, 0f, typeof(Ring), typeof(Renderer), typeof(BoxCollider2D)).tag = "Ring";
        }
        // The floor and ceiling are 1,000,000 wide and 1 high, at y −5 and 5; with the player's 1
        // × 1 box, Overlap first finds the floor once the player is below y −4.
        foreach (float y in new[] { -5f, 5f })
        {
            GameObject terrain = Put(y < 0 ? "Floor" : "Ceiling", 0f, y, typeof(BoxCollider2D));
            terrain.tag = "Terrain";
            terrain.GetComponent<BoxCollider2D>().size = new Vector2(1000000f, 1f);
        }
        if (stage == 0)
        {
            // The slider starts at 1.2 in every Config load; anything read back from saved
            // settings has to be applied in the scripts' Awake or Start, which run after this
            // line.
            new GameObject("ConfigSlider", typeof(Slider)).GetComponent<Slider>().value = 1.2f;
        }
    }

    static GameObject Put(string name, float x, float y, params Type[] components)
    {
        // Put places the object after it is built but still within Layout, so every position is in
        // place before any Awake runs.
        GameObject o = new GameObject(name, components);
        o.GetComponent<Transform>().position = new Vector3(x, y, 0f);
        return o;
    }
}
