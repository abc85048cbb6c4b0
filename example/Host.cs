// The start: a console program that does Unity's part for the game's scripts. It builds the scene
// they look up, runs frames of 1/60 s, turns commands from standard input into swipes and button
// clicks, and prints a short status after each. Its argument is the save folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host runs every frame with this length, so fly turns seconds into frames at 60 per second.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60;
    /// <summary>
    /// This is the spacing of the five road segments and each Road's length, so one trip round the
    /// loop is 5 × 20 = 100 units, the distance Road.Update moves a segment.
    /// </summary>
    const float SegmentLength = 20;

    /// <summary>
    /// Holds every object made by Make, keyed by name, for Get and Status. A later Make with the
    /// same name replaces the entry, and Build empties the map before each scene is built.
    /// </summary>
    static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    // Each command's button and the ButtonEvents method that its click calls.
    static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>
    {
        ["start"] = new[] { "Start Button", "StartButtonClick" },
        ["sound"] = new[] { "Sound Button", "SoundButtonClick" },
        ["music"] = new[] { "Music Button", "MusicButtonClick" },
        ["size"] = new[] { "Plane Size", "PlaneSizeButtonClick" },
        ["movement"] = new[] { "Plane Movement", "PlaneMovementButtonClick" },
        ["fuelrate"] = new[] { "Plane Fuel Reducation Rate", "PlaneFuelReducationRateButtonClick" },
        ["ads"] = new[] { "Ads Button", "AdsButtonClick" },
        ["retry"] = new[] { "Retry Button", "RetryButtonClick" },
        ["noads"] = new[] { "No Ads Button", "NoADButtonClick" },
    };

    public static void Main(string[] args)
    {
        // The program takes exactly one argument; anything else prints the usage and exits without
        // launching.
        if (args.Length != 1)
        {
            Console.WriteLine("usage: SAVE_FOLDER");
            return;
        }
        Launch(args[0]);
        Console.WriteLine(Status());
        // The status is printed once after launch, then one reply for each input line until
        // standard input ends.
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Run(line));
    }

    /// <summary>Starts the game as a new process would, saving in the given folder, and runs its first frame.</summary>
    public static void Launch(string saveFolder)
    {
        Directory.CreateDirectory(saveFolder);
        // Stored as a full path, so scripts get an absolute folder even when the argument is
        // relative.
        Application.persistentDataPath = Path.GetFullPath(saveFolder);
        // The installed package: it ships no database, so the first launch makes one.
        Application.dataPath = AppContext.BaseDirectory;
        // This must be set before Engine.Launch, whose LoadScene calls it at once; any later
        // LoadScene also rebuilds the scene through Build.
        SceneManager.builder = Build;
        Engine.Launch();
        // This first frame gives every script its Start before any command runs.
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException, because the dictionary indexer is used.
    /// </summary>
    public static GameObject Get(string name) => objects[name];

    /// <summary>Runs one command and returns the status after it.</summary>
    public static string Run(string command)
    {
        // Runs of spaces are dropped, so "fly   2" splits into two words.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = 0;
        // A number needs exactly two words and a dot as decimal point: "fly 1.5" gives 1.5, while
        // "fly 1,5" or "fly" fails and falls through to the help text.
        bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        if (number && words[0] == "fly")
        {
            // Runs Round(seconds × 60) frames: "fly 1.5" runs 90, "fly 0.005" runs none (0.3
            // rounds to 0), and a negative value runs none.
            for (int frame = 0; frame < Math.Round(value / FrameTime); frame++)
                Engine.Frame(FrameTime);
        }
        else if (number && words[0] == "swipe")
        {
            // Adds one Moved touch with the swipe as its y delta. Frame clears Input.touches after
            // that frame, so a swipe lasts exactly one frame.
            Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, value) });
            Engine.Frame(FrameTime);
        }
        else if (words.Length == 1 && buttons.TryGetValue(words[0], out string[] button))
        {
            // Uses activeInHierarchy, so Retry and Ads Button count as not shown while their
            // parent Dead Menu is inactive, as it is when the scene is built.
            if (!Get(button[0]).activeInHierarchy)
                return button[0] + " is not shown\n" + Status();
            // The Ads button has its own ButtonEvents; the other buttons call the canvas's.
            (Get(button[0]).GetComponent<ButtonEvents>() != null ? Get(button[0]) : Get("Canvas")).SendMessage(button[1]);
            // Whatever the click leaves for Update, invokes or physics shows in the status only
            // after this frame.
            Engine.Frame(FrameTime);
        }
        else
        {
            // An unknown or malformed command runs no frame and returns only this help, not the
            // status.
            return "commands: fly SECONDS, swipe DY, " + string.Join(", ", buttons.Keys);
        }
        return Status();
    }

    public static string Status()
    {
        Plane plane = Get("Plane").GetComponent<Plane>();
        Vector3 position = plane.transform.position;
        string On(bool on) => on ? "on" : "off";
        string YesNo(bool yes) => yes ? "yes" : "no";
        // Shows the level text plus the price, or (hidden) when the upgrade button itself is
        // inactive. activeSelf ignores the Menu, so prices still show while the menu is hidden.
        string Shop(string button, string level, string price) =>
            Get(level).GetComponent<Text>().text + " " + (Get(button).activeSelf ? Get(price).GetComponent<Text>().text : "(hidden)");
        // Menu objects count by activeInHierarchy. The three images are never deactivated, only
        // their Image is toggled, so they count by enabled. The banner counts only when
        // AdmobManager has a shown bannerView; a null bannerView gives false.
        var shown = new[] { "Menu", "Header", "Sound Button", "Dead Menu", "Ads Button" }.Where(name => Get(name).activeInHierarchy)
            .Concat(new[] { "Level Up IMG", "Level Down IMG", "Game Over IMG" }.Where(name => Get(name).GetComponent<Image>().enabled))
            .Concat(Get("Admob").GetComponent<AdmobManager>().bannerView?.shown == true ? new[] { "banner" } : new string[0]);
        // The invariant culture keeps a dot as decimal point whatever the machine's locale, so
        // fuel 100 prints as 100.0. Roads are listed in loop order and start at x 0, -20, 60, 40,
        // 20.
        return string.Format(CultureInfo.InvariantCulture,
            "coins {0} | level {1} | fuel {2:0.0} | plane x {3:0.00} y {4:0.00} angle {5:0.0} speed {6:0.0} | noclip {7} | engine {8}\n" +
            "shop: size {9}, movement {10}, fuel rate {11} | ads count {12} | shown: {13}\n" +
            "mute: music {14}, effects {15}, engine {16} | road: {17}",
            Get("Coin Label").GetComponent<Text>().text, Get("Level Label").GetComponent<Text>().text, plane.fuel,
            position.x, position.y, plane.transform.eulerAngles.z, plane.speed, On(plane.noclip), On(plane.GetComponent<Animator>().enabled),
            Shop("Plane Size", "PS Level", "PS Price"), Shop("Plane Movement", "PM Level", "PM Price"),
            Shop("Plane Fuel Reducation Rate", "PFRR Level", "PFRR Price"), Get("Ads Count").GetComponent<Text>().text, string.Join(", ", shown),
            YesNo(Get("Main Music").GetComponent<AudioSource>().mute), YesNo(Get("Other Sounds").GetComponent<AudioSource>().mute),
            YesNo(Get("Plane Sound").GetComponent<AudioSource>().mute),
            string.Join(", ", new[] { "Road", "Road3", "Road1", "Road4", "Road2" }.Select(name => name + " " + Get(name).transform.position.x)));
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are offsets from the parent, or world
    /// coordinates for a root object. The tag is what the scripts' tag lookups find.
    /// </summary>
    static GameObject Make(string name, string tag, GameObject parent, float x = 0, float y = 0)
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        objects[name] = made;
        return made;
    }

    /// <summary>The scene that the scripts look up, with the Inspector values they read.</summary>
    static void Build(int sceneBuildIndex)
    {
        // Drops the old scene's entries, so Get only reaches objects of the scene now being built.
        objects.Clear();

        Make("Main Camera", "MainCamera", null, 5, 0).AddComponent<Camera>();
        GameSettings settings = Make("GameSettings", "GameSettings", null).AddComponent<GameSettings>();
        settings.musicPlay = new Sprite("music play");
        settings.musicStop = new Sprite("music stop");
        settings.soundOn = new Sprite("sound on");
        settings.soundOff = new Sprite("sound off");
        Make("Admob", "Admob", null).AddComponent<AdmobManager>();
        Make("Main Music", "MainMusic", null).AddComponent<AudioSource>();
        Make("Plane Sound", "PlaneSound", null).AddComponent<AudioSource>().volume = 0.05f;
        Make("Other Sounds", "OtherSounds", null).AddComponent<AudioSource>();

        // The canvas: labels, level images, the menu with the shop, and the dead menu.
        GameObject canvas = Make("Canvas", "Untagged", null);
        canvas.AddComponent<Canvas>();
        // The canvas's ButtonEvents gets the same four sprites as GameSettings.
        ButtonEvents events = canvas.AddComponent<ButtonEvents>();
        events.soundOn = settings.soundOn;
        events.soundOff = settings.soundOff;
        events.musicPlay = settings.musicPlay;
        events.musicStop = settings.musicStop;
        Make("Coin Label", "Coin", canvas).AddComponent<Text>().text = "0";
        Make("Level Label", "Level", canvas).AddComponent<Text>().text = "1";
        Make("Fuel Status", "Fuel Status", canvas);
        // These images start disabled and are shown by enabling their Image, which Status reads.
        foreach (string image in new[] { "Level Up IMG", "Level Down IMG", "Game Over IMG" })
            Make(image, image, canvas).AddComponent<Image>().enabled = false;
        // The sound button starts inactive; the music button stays active with the music stop
        // sprite.
        events.soundButton = Make("Sound Button", "Sound", canvas);
        events.soundButton.AddComponent<Image>().sprite = settings.soundOn;
        events.soundButton.SetActive(false);
        events.musicButton = Make("Music Button", "Music", canvas);
        events.musicButton.AddComponent<Image>().sprite = settings.musicStop;

        GameObject menu = Make("Menu", "Menu", canvas);
        Make("Start Button", "Untagged", menu);
        Make("No Ads Button", "Untagged", menu);
        Make("Header", "Header", menu);
        foreach (string[] upgrade in new[] { new[] { "Plane Size", "PS" }, new[] { "Plane Movement", "PM" }, new[] { "Plane Fuel Reducation Rate", "PFRR" } })
        {
            // Each upgrade button holds its level and price labels, named from the short code,
            // such as "PS Level" and "PS Price", starting at 0/5 and 500.
            GameObject button = Make(upgrade[0], upgrade[0], menu);
            Make(upgrade[1] + " Level", upgrade[1] + "Level", button).AddComponent<Text>().text = "0/5";
            Make(upgrade[1] + " Price", upgrade[1] + " Price", button).AddComponent<Text>().text = "500";
        }

        GameObject deadMenu = Make("Dead Menu", "Untagged", canvas);
        Make("Retry Button", "Untagged", deadMenu);
        // Only this button carries its own ButtonEvents, with ads set, and Run relies on that to
        // send the click to it rather than to the canvas.
        Make("Ads Button", "Ads Button", deadMenu).AddComponent<ButtonEvents>().ads = true;
        Make("Ads Count", "Ads Count", deadMenu).AddComponent<Text>().text = "3/3";
        // Deactivating the parent hides Retry, Ads Button and Ads Count from activeInHierarchy
        // checks.
        deadMenu.SetActive(false);

        // The plane starts at the origin, inside segment Road.
        GameObject planeObject = Make("Plane", "Plane", null);
        Plane plane = planeObject.AddComponent<Plane>();
        plane.speed = 5;
        plane.fuel = 100;
        plane.fuelReducationRate = 5;
        plane.acceleration = 1;
        plane.coin = new AudioClip("coin");
        plane.levelChange = new AudioClip("level change");
        plane.levelWin = new AudioClip("level win");
        plane.levelDown = new AudioClip("level down");
        plane.levelUp = new AudioClip("level up");
        plane.planeStopEngine = new Sprite("plane stopped");
        plane.deadMenu = deadMenu;
        planeObject.AddComponent<SpriteRenderer>().sprite = new Sprite("plane");
        planeObject.AddComponent<Animator>();
        // With gravity scale 0 the stub physics keeps its fall speed at 0, so physics never moves
        // the plane down.
        planeObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        // This is a 1 × 0.5 box. The ground's top is at y -5, and the plane touches it once its
        // centre is below -4.75, since |y + 5.5| × 2 must be under 0.5 + 1.
        planeObject.AddComponent<PolygonCollider2D>().size = new Vector2(1, 0.5f);

        // The ground is a barrier without a PolygonCollider2D, so noclip leaves it solid.
        Make("Ground", "Barrier", null, 0, -5.5f).AddComponent<Collider2D>().size = new Vector2(1000000, 1);

        // Five segments laid out so that each trigger reuses the segment behind the plane.
        string[] layout = { "Road3", "Road", "Road2", "Road4", "Road1" };
        for (int i = 0; i < layout.Length; i++)
        {
            // Segment i starts at (i − 1) × 20: Road3 at -20, Road at 0, Road2 at 20, Road4 at 40
            // and Road1 at 60.
            GameObject segment = Make(layout[i], "Untagged", null, (i - 1) * SegmentLength);
            segment.AddComponent<Road>().length = SegmentLength;
            // The trigger is 1000 tall at local x 2, so the plane crosses it at any height.
            Piece(segment, "Trigger", 2, 0).size = new Vector2(0.5f, 1000);
            // Pickups keep the default 1 × 1 box and sit at local x 5 to 16, with Level Up above y
            // 0 and Level Down below it.
            Piece(segment, "Coin 5", 5, 0);
            Piece(segment, "Coin 10", 7, 0);
            Piece(segment, "Coin 25", 9, 0);
            Piece(segment, "Coin 50", 11, 0);
            Piece(segment, "Level Up", 13, 2);
            Piece(segment, "Level Down", 13, -2);
            Piece(segment, "Fuel", 16, 0);
            // The segment's ceiling.
            GameObject barrier = Make(layout[i] + " Barrier", "Barrier", segment, SegmentLength / 2, 4.5f);
            // The ceiling spans local x 0 to 20 and y 4 to 5, so with its 0.25 half-height the
            // plane meets it once its centre rises above 3.75.
            barrier.AddComponent<PolygonCollider2D>().size = new Vector2(SegmentLength, 1);
            // The scene opens at level 1: only Coin 5 and Fuel are out.
            foreach (string tag in new[] { "Coin 10", "Coin 25", "Coin 50", "Level Up", "Level Down" })
                Get(layout[i] + " " + tag).SetActive(false);
        }
    }

    static Collider2D Piece(GameObject segment, string tag, float x, float y)
    {
        // Each piece is named segment name plus tag, the form Build uses to find pieces again.
        // Every piece is a trigger, so the stub physics sends OnTriggerEnter2D for it.
        Collider2D collider = Make(segment.name + " " + tag, tag, segment, x, y).AddComponent<Collider2D>();
        collider.isTrigger = true;
        return collider;
    }
}
