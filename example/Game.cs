// The start: plays Unity's part for the game in src/. It lays out each scene's objects in code, as
// the scene files would hold them, and plays them from typed lines (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    // the scene's controls by the names a player types, with what a click on each does
    public static Dictionary<string, (Selectable control, Action click)> controls = new Dictionary<string, (Selectable, Action)>();
    /// <summary>
    /// Road segments are put on this layer index, and the runner's ground mask is built as 1
    /// &lt;&lt; 8 = 256 from it, so the ground check only matches road boxes.
    /// </summary>
    const int Ground = 8;
    /// <summary>
    /// One clip object is shared by the click field of every controller in every scene.
    /// </summary>
    static AudioClip click = new AudioClip("click");
    /// <summary>
    /// The last printed text of each Text component, so Print writes a text only when it differs
    /// from what was printed before.
    /// </summary>
    static Dictionary<Text, string> shown = new Dictionary<Text, string>();
    /// <summary>
    /// The count of Engine.log lines already written; Print skips that many.
    /// </summary>
    static int printed;
    static string scene;
    static string label;

    /// <summary>
    /// Start can be called again in one process, because it clears every static piece of state it
    /// uses before loading the first scene.
    /// </summary>
    public static void Start(string prefsFile = null)
    {
        // PlayConfig.Awake destroys any new copy while instance points at another object, so
        // without this reset a second Start would keep the old, already cleared object as the
        // instance.
        PlayConfig.instance = null;
        SoundManager.instance = null;
        GoogleAdsController.instance = null;
        StoreEventHandler.instance = null;
        Engine.Reset(prefsFile);
        shown.Clear();
        printed = 0;
        scene = label = null;
        // This must be set before Load, because Load calls layout with the scene name to create
        // that scene's objects.
        Engine.layout = Layout;
        Engine.Load("Menu");
    }

    /// <summary>
    /// Does one typed line's action, then runs a frame (or S seconds of them for "wait S").
    /// </summary>
    public static void Do(string line)
    {
        // RemoveEmptyEntries turns an empty or all-space line into no words, so action is "" and
        // the line only runs one frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string action = words.FirstOrDefault() ?? "";
        string arg = words.Length > 1 ? words[1] : null;
        // Find only returns active objects, so runner is null outside the Main scene and the hit
        // and coin cases fall through to the help text.
        Runner runner = GameObject.Find("Runner")?.GetComponent<Runner>();
        int frames = 1;
        // Control names are matched first. A click on a control that is inactive in the hierarchy
        // or not interactable is dropped silently, but the frame still runs.
        if (controls.TryGetValue(action, out var c))
        {
            if (c.control.gameObject.activeInHierarchy && c.control.interactable)
            {
                c.click();
            }
        }
        else if (action == "touch" && float.TryParse(arg, out float x))
        {
            // The touch is at x and at half the screen height (360 with the height 720).
            // Engine.Frame clears Input at its end, so the touch lasts one frame.
            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, Screen.height / 2) } };
        }
        else if (action == "key" && Enum.TryParse(arg, out KeyCode key))
        {
            // Like a touch, the key counts as pressed for this one frame only.
            Input.keysDown.Add(key);
        }
        else if (action == "wait" && float.TryParse(arg, out float seconds))
        {
            // One frame is 0.02 s, so "wait 1" runs 50 frames. "wait 0.01" gives Math.Round(0.5),
            // which rounds half to even and gives 0, so no frame runs.
            frames = (int)Math.Round(seconds / 0.02);
        }
        else if (action == "hit" && runner != null && runner.GetComponent<Rigidbody2D>().isKinematic)
        {
            // a kinematic body meets no blocks, as in Unity
            Debug.Log("no contact while kinematic");
        }
        else if (action == "hit" && runner != null)
        {
            // The runner's handler gets a Collision2D that carries only the block object; no
            // physics contact is computed.
            Contact("Block", runner, block => runner.OnCollisionEnter2D(new Collision2D { gameObject = block }));
        }
        else if (action == "coin" && runner != null)
        {
            // The coin's own Collider2D is what OnTriggerEnter2D receives.
            Contact("Coin", runner, coin => runner.OnTriggerEnter2D(coin.GetComponent<Collider2D>()));
        }
        else if (action == "signin" && (arg == "yes" || arg == "no"))
        {
            Social.signInRefused = arg == "no";
        }
        else if (action != "")
        {
            // For an unrecognised line this lists the accepted words, naming hit, coin and touch
            // only while a runner exists. frames is 0, so the game does not advance.
            Debug.Log("takes: " + string.Join(", ", controls.Keys) + (runner != null ? ", touch X, hit, coin" : "")
                + ", key Escape, wait S, signin yes|no, or an empty line");
            frames = 0;
        }
        // The loop stops as soon as Engine.quit is set, so no frame runs after Application.Quit.
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    // the runner's contact with the nearest active object of the tag ahead of it
    static void Contact(string tag, Runner runner, Action<GameObject> contact)
    {
        // "Ahead" includes objects up to 1 unit behind the runner. With the runner at x 10, a
        // block at 9.5 qualifies and one at 9 does not. Inactive pooled objects are never found.
        GameObject target = GameObject.FindGameObjectsWithTag(tag)
            .Where(o => o.transform.position.x > runner.transform.position.x - 1)
            .OrderBy(o => o.transform.position.x).FirstOrDefault();
        if (target == null)
        {
            Debug.Log("no " + tag + " ahead");
        }
        else
        {
            contact(target);
        }
    }

    /// <summary>
    /// Prints what the game and the stand-ins wrote, the scene loaded, the texts that changed and
    /// the OnGUI label.
    /// </summary>
    public static void Print()
    {
        // Only the lines logged since the last Print are written. Start resets printed to 0 to
        // match Engine.Reset emptying the log.
        foreach (string line in Engine.log.Skip(printed))
        {
            Console.WriteLine(line);
        }
        printed = Engine.log.Count;
        // scene is updated inside the expression, so the header is printed once per scene change,
        // with the controls Layout registered for it.
        if (scene != Engine.scene)
        {
            Console.WriteLine("scene: " + (scene = Engine.scene) + " (takes " + string.Join(", ", controls.Keys) + ")");
        }
        // Every Text in Engine.objects is checked, inactive ones included. A Text not yet in shown
        // is printed even if empty. Newlines are escaped so each text stays on one output line.
        foreach (Text text in Engine.objects.Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            if (!shown.TryGetValue(text, out string before) || before != text.text)
            {
                Console.WriteLine(text.gameObject.name + ": " + (shown[text] = text.text).Replace("\n", "\\n"));
            }
        }
        // GUI.text keeps the last label drawn, so a label that stays the same from frame to frame
        // is printed once.
        if (label != GUI.text)
        {
            Console.WriteLine("label: " + (label = GUI.text));
        }
    }

    /// <summary>
    /// Layout is called by Engine.Load. Clearing controls first leaves only the new scene's names
    /// typeable. An unknown scene name lays out nothing.
    /// </summary>
    static void Layout(string name)
    {
        controls.Clear();
        switch (name)
        {
            case "Menu": MenuScene(); break;
            case "Option": OptionScene(); break;
            case "Main": MainScene(); break;
            case "Tutorial": TutorialScene(); break;
        }
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        // With no parent the object is a root. Engine.Load destroys roots that are not kept, and
        // their children go with them.
        go.transform.parent = parent?.transform;
        return go.AddComponent<T>();
    }

    static Button AddButton(string name, Action click, GameObject parent = null)
    {
        Button button = Add<Button>(name, parent);
        // A later control with the same name in the same scene replaces the earlier one in
        // controls.
        controls[name] = (button, click);
        return button;
    }

    // a click flips the toggle, then its handler runs
    static Toggle AddToggle(string name, Action changed)
    {
        Toggle toggle = Add<Toggle>(name);
        // isOn is flipped before the handler runs, so the handler sees the new value.
        controls[name] = (toggle, () => { toggle.isOn = !toggle.isOn; changed(); });
        return toggle;
    }

    static void MenuScene()
    {
        Add<PlayConfig>("PlayConfig");
        SoundManager sound = Add<SoundManager>("SoundManager");
        sound.efxSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.musicSource.clip = new AudioClip("theme");
        Add<GoogleAdsController>("GoogleAdsController");
        Add<StoreEventHandler>("StoreEventHandler");
        UIMenuControler menu = Add<UIMenuControler>("UIMenuController");
        menu.click = click;
        AddButton("Play", menu.Play);
        // The label is a child of its button, so it is active only while the button is.
        menu.buttonSound = Add<Text>("SoundLabel", AddButton("Sound", menu.SoundOnOff).gameObject);
        menu.buttonMusic = Add<Text>("MusicLabel", AddButton("Music", menu.MusicOnOff).gameObject);
        AddButton("Tutorial", menu.Tutorial);
        AddButton("Leaderboard", menu.LeaderboardUI);
        AddButton("Achievements", menu.AchievementsUI);
        AddButton("Video", menu.WatchVideo);
        menu.removeAds = AddButton("RemoveAds", menu.RemoveAds).gameObject;
    }

    static void OptionScene()
    {
        UIOptController shop = Add<UIOptController>("UIOptController");
        shop.click = click;
        shop.coinNumber = Add<Text>("Coins");
        shop.costNumber = Add<Text>("Cost");
        shop.boostDescription = Add<Text>("Description");
        shop.magnetic = AddToggle("Magnetic", shop.Magnetic);
        shop.headStart = AddToggle("HeadStart", shop.HeadStart);
        shop.shield = AddToggle("Shield", shop.Shield);
        AddButton("AddCoin", shop.AddCoin);
        AddButton("Play", shop.Play);
        AddButton("Back", shop.BackToMenu);

        // the background picker: a step, then the background is saved
        ScrollbarIncrementer picker = null;
        picker = AddButton("Next", () => { picker.Increment(); picker.SaveBackground2Config(); }).gameObject.AddComponent<ScrollbarIncrementer>();
        // ScrollbarIncrementer sits on the Next button's object, so its own Button is the next
        // button.
        picker.nextButton = picker.GetComponent<Button>();
        picker.prevButton = AddButton("Prev", () => { picker.Decrement(); picker.SaveBackground2Config(); });
        picker.Target = Add<Scrollbar>("Scrollbar");
        picker.Grid = new GameObject("Grid");
        // Five children under Grid: Background1 to Background5.
        for (int i = 1; i <= 5; i++)
        {
            new GameObject("Background" + i).transform.parent = picker.Grid.transform;
        }
        picker.click = click;
    }

    static void TutorialScene()
    {
        UITutController tutorial = Add<UITutController>("UITutController");
        tutorial.click = click;
        AddButton("Back", tutorial.BackToMenu);
    }

    static void MainScene()
    {
        GameObject runnerObject = new GameObject("Runner");
        // y -6.5 is the top of each road box (centre -7, height 1), so the runner starts standing
        // on the road.
        runnerObject.transform.position = new Vector3(0, -6.5f, 0);
        Camera camera = Add<Camera>("Main Camera");
        // The tag lets Camera.main find this camera.
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraController>().runner = runnerObject;

        runnerObject.AddComponent<Rigidbody2D>();
        runnerObject.AddComponent<Animator>().controller = RunnerController();
        runnerObject.AddComponent<SpriteRenderer>();
        List<PolygonCollider2D> colliders = new List<PolygonCollider2D>();
        // Five polygon colliders are added, and only the first starts enabled.
        for (int i = 0; i < 5; i++)
        {
            colliders.Add(runnerObject.AddComponent<PolygonCollider2D>());
            colliders[i].enabled = i == 0;
        }
        Runner runner = runnerObject.AddComponent<Runner>();
        // Runner's colliders field is non-public, so it is set by reflection. If no instance field
        // of that name exists, GetField returns null and SetValue throws a NullReferenceException.
        typeof(Runner).GetField("colliders", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(runner, colliders);
        runner.runSpeed = 10;
        runner.jumpForce = 400;
        runner.hitForce = 300;
        runner.spinScale = 3;
        runner.groundCheck = new GameObject("GroundCheck").transform;
        runner.groundCheck.parent = runnerObject.transform;
        runner.whatIsGround = 1 << Ground;
        runner.jumpSound = new AudioClip("jump");
        runner.slideSound = new AudioClip("slide");
        runner.coinSound = new AudioClip("coin");
        runner.hitSound1 = new AudioClip("hit1");
        runner.hitSound2 = new AudioClip("hit2");
        runner.shieldSound = new AudioClip("shield");

        UIController ui = Add<UIController>("UIController");
        ui.runner = runnerObject;
        ui.click = click;
        ui.distanceText = Add<Text>("Distance");
        runner.pauseButton = AddButton("Pause", ui.Pause);
        runner.endGameCanvasGroup = Add<CanvasGroup>("EndPanel");
        GameObject panel = runner.endGameCanvasGroup.gameObject;
        // The end panel starts inactive, so its Play and Back buttons are ignored by Do until the
        // panel is activated.
        panel.SetActive(false);
        ui.distanceNumber = Add<Text>("RunDistance", panel);
        ui.bestNumber = Add<Text>("BestDistance", panel);
        ui.coinNumber = Add<Text>("RunCoins", panel);
        AddButton("Play", ui.Play, panel);
        AddButton("Back", ui.Back, panel);
        Add<FPSDisplay>("FPSDisplay");

        // Two 40-wide segments centred at x 0 and 40 cover x -20 to 60.
        Road(0, runnerObject);
        Road(40, runnerObject);
    }

    // the runner's animator controller
    static Func<Animator, string> RunnerController()
    {
        // slide persists between calls. A Slide trigger sets it to 0.5, and each frame subtracts
        // deltaTime (0.02 at timeScale 1), so Slide lasts about 25 frames. Die takes precedence
        // over Slide, and Slide over Run or Jump.
        float slide = 0;
        return animator =>
        {
            slide = animator.ResetTrigger("Slide") ? 0.5f : slide - Time.deltaTime;
            if (animator.GetBool("Die"))
            {
                return "Die";
            }
            if (slide > 0)
            {
                return "Slide";
            }
            return animator.GetBool("Grounded") ? "Run" : "Jump";
        };
    }

    // a road segment 40 wide whose top is at y = -6.5, with pools for one Generate
    static void Road(float x, GameObject runner)
    {
        GameObject road = new GameObject("Road") { layer = Ground };
        road.transform.position = new Vector3(x, -7, 0);
        road.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        road.AddComponent<RoadLooop>();
        BlockGenerator generator = road.AddComponent<BlockGenerator>();
        // Every public instance field declared on BlockGenerator gets a new List<Transform>; each
        // such field must accept that type or SetValue throws.
        foreach (FieldInfo pool in typeof(BlockGenerator).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            pool.SetValue(generator, new List<Transform>());
        }
        // The pools hold 9 low blocks at y -6, 3 high blocks at -4, 3 dropping blocks at 2 and 3
        // coin groups at -5.5.
        for (int i = 0; i < 9; i++)
        {
            generator.inactiveBlockDown.Add(Pooled("Block", road, -6));
        }
        for (int i = 0; i < 3; i++)
        {
            generator.inactiveBlockUp.Add(Pooled("Block", road, -4));

            Transform drop = Pooled("Block", road, 2);
            Drop falling = drop.gameObject.AddComponent<Drop>();
            falling.dropSpeed = 16;
            falling.road = road;
            falling.dropSound = new AudioClip("drop");
            generator.inactiveBlockDrop.Add(drop);

            // The group is tagged Untagged so Contact("Coin") finds the individual coins, which
            // sit at x offsets 0, 1.5 and 3 from the group.
            Transform group = Pooled("Untagged", road, -5.5f);
            for (int k = 0; k < 3; k++)
            {
                Transform coin = Add<Collider2D>("Coin", group.gameObject).transform;
                coin.gameObject.tag = "Coin";
                coin.localPosition = new Vector3(1.5f * k, 0, 0);
                MagneticController magnet = coin.gameObject.AddComponent<MagneticController>();
                magnet.runner = runner;
                magnet.minDistanceX = 8;
                magnet.moveSpeed = 20;
            }
            generator.inactiveCoin.Add(group);
        }
    }

    static Transform Pooled(string tag, GameObject road, float y)
    {
        // Pooled objects start inactive, so Find, tag searches and the engine's messages all skip
        // them until they are activated.
        GameObject go = new GameObject(tag) { tag = tag };
        go.transform.parent = road.transform;
        go.transform.position = new Vector3(road.transform.position.x, y, 0);
        go.SetActive(false);
        return go.transform;
    }
}
