/*
 * Drives the game without the engine, building each scene and running frames as standard input
 * asks. Main loads scene 0 through SceneManager.builder and prints the state. It then reads
 * commands until input ends or Application.hasQuit is set, running each one and printing again.
 * Run sorts a command into a timed play, a button click, a toggle or a slider change. Play turns
 * the seconds into a count of Engine.Frame calls and fills Input's axes and held keys before each
 * call. Build wires each object's fields before SceneManager sends Awake, much as a scene file
 * would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds each scene's objects as the scene would hold them, runs the
/// frames as the player's commands ask, one a line on standard input, and prints the screen.
/// </summary>
public static class Program {

    // The art is blank placeholders, shared by every scene as Unity's assets are.
    public static Material playerMaterial = new Material { name = "player" }, foxMaterial = new Material { name = "fox" };

    /// <summary>
    /// These stay private: Menu and Level hand them to scripts, and Show reads them back only
    /// through the two materials.
    /// </summary>
    static Texture playerTexture = new Texture { name = "player" }, dashTexture = new Texture { name = "player dash" },
        foxTexture = new Texture { name = "fox" };

    public static void Main() {
        // Start must come first, because it sets the builder that LoadScene calls and makes the
        // scene 0 objects that Show reads.
        Start();
        Console.WriteLine(Show());
        string line;
        // hasQuit is tested before ReadLine, so no further line is read once the game has quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
            Run(line);
            Console.WriteLine(Show());
        }
    }

    public static void Start() {
        // The builder must be set before LoadScene. Outside a frame, Engine.inFrame is false, so
        // the load and the build happen at once.
        SceneManager.builder = Build;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// "seconds input..." plays, "name" clicks a button, "name=value" sets a toggle or slider.
    /// </summary>
    public static void Run(string line) {
        // Show prints this list right after Run, so clearing it here limits the sounds line to the
        // current command.
        AudioSource.played.Clear();
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] pair = line.Trim().Split('=');
        // A leading number makes this a play command: "1.5 Horizontal=1 Jump" runs 1.5 s with that
        // axis at 1 and that key held. The invariant culture keeps the decimal point fixed under
        // any locale.
        if (words.Length > 0 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
            Play(seconds, words.Skip(1));
        }
        else if (Find<Button>(line.Trim()) is Button button) {
            if (button.interactable) button.onClick.Invoke();
        }
        else if (pair.Length == 2 && Find<Toggle>(pair[0]) is Toggle toggle && (pair[1] == "on" || pair[1] == "off")) {
            // Only "on" and "off" are accepted, and any other value falls through to the unknown
            // message. Setting the state a toggle already has fires no listener.
            toggle.isOn = pair[1] == "on";
        }
        else if (pair.Length == 2 && Find<Slider>(pair[0]) is Slider slider && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
            // The Slider clamps to 0..1, so "Volume=2" sets 1. A disabled slider drops the command
            // without a message.
            if (slider.enabled) slider.value = value;
        }
        else Console.WriteLine("Not a known command: " + line);
    }

    static void Play(float seconds, IEnumerable<string> inputs) {
        // Seconds become whole frames, at least one. If fixedDeltaTime is 0.02, then 0.5 s gives
        // 25 frames and 0.001 s gives 1.
        int frames = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
        for (int i = 0; i < frames && !Application.hasQuit; i++) {
            // Input is rebuilt from the command on every frame. Engine.Frame copies held into
            // Input.last, which is how a key press is seen as new.
            Input.axes.Clear();
            Input.held.Clear();
            // Underscores stand for spaces, so "left_shift" names "left shift". A word with one
            // '=' sets an axis, and a value that is not a number gives 0. A word with two or more
            // '=' is ignored.
            foreach (string[] input in inputs.Select(s => s.Replace('_', ' ').Split('='))) {
                if (input.Length == 2) Input.axes[input[0]] = float.TryParse(input[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
                // Keys go up on the command's last frame, so that the next command presses them anew.
                else if (i < frames - 1 || frames == 1) Input.held.Add(input[0]);
            }
            Engine.Frame();
        }
        // Nothing stays held once the command ends.
        Input.axes.Clear();
        Input.held.Clear();
    }

    /// <summary>
    /// FindObjectsOfType skips inactive hierarchies, so buttons under the hidden pause or end menu
    /// can't be clicked until shown. Where names repeat, as with the two Quit buttons, the first
    /// active one wins.
    /// </summary>
    static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name);

    public static string Show() {
        var c = CultureInfo.InvariantCulture;
        // Each entry is one screen line. Texts that are empty are left out, and only the named
        // objects found active get a position.
        var lines = new List<string> {
            string.Format(c, "scene {0}, time {1:F2}, volume {2:F2}, fade {3:F2}",
                SceneManager.GetActiveScene().buildIndex, Time.time, AudioListener.volume, GUI.color.a),
            string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.text).Where(t => t != "")),
            string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => "[" + b.gameObject.name + (b.interactable ? "]" : " locked]"))
                .Concat(Object.FindObjectsOfType<Toggle>().Select(t => t.gameObject.name + (t.isOn ? " on" : " off")))
                .Concat(Object.FindObjectsOfType<Slider>().Select(s => string.Format(c, "{0} {1:F2}{2}", s.gameObject.name, s.value, s.enabled ? "" : " disabled")))),
            string.Join(", ", new[] { "Player", "Fox", "Lift", "Main Camera" }.Select(GameObject.Find).Where(g => g != null)
                .Select(g => g.name + " " + g.transform.position)
                .Concat(Camera.main != null ? new[] { string.Format(c, "field of view {0:F0}", Camera.main.fieldOfView) } : new string[0])),
            "player shows " + playerMaterial.GetTexture("_MainTex")?.name + ", fox shows " + foxMaterial.GetTexture("_MainTex")?.name,
        };
        lines.Add("sounds: " + string.Join(", ", AudioSource.played));
        // Empty lines are dropped, so a scene with no text shows no text line. The trailing
        // newline plus WriteLine leaves a blank line between screens.
        return string.Join("\n", lines.Where(l => l != "")) + "\n";
    }

    /// <summary>
    /// Every scene gets a Fader. Scene 0 holds only the splash, scene 1 the menu, and any other
    /// index the level.
    /// </summary>
    static void Build(int scene) {
        Make("Fader").AddComponent<FaderScript>().fadeOutTexture = new Texture2D { name = "black" };
        if (scene == 0) {
            Make("Splash").AddComponent<SplashScript>();
            return;
        }
        // Each load after the first makes a new SaveController. Its Awake keeps the first instance
        // across loads and destroys later copies.
        Make("SaveController", "SaveController").AddComponent<SaveController>();
        if (scene == 1) Menu();
        else Level();
    }

    /// <summary>
    /// With no parent, parent?.transform gives null, so the object is a root.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null) {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        return made;
    }

    /// <summary>
    /// size sets the x and z scale and height sets y. The collider spans localScale around
    /// position, so the ground at y -0.5 with height 1 has its top face at 0.
    /// </summary>
    static GameObject Box(string name, string tag, float x, float y, float z, float size, float height, bool trigger = false) {
        GameObject box = Make(name, tag);
        box.transform.position = new Vector3(x, y, z);
        box.transform.localScale = new Vector3(size, height, size);
        box.AddComponent<Collider>().isTrigger = trigger;
        return box;
    }

    static Button Click(string name, Action action, GameObject parent = null) {
        Button button = Make(name, "Untagged", parent).AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    static Text Label(string name, GameObject parent) => Make(name, "Untagged", parent).AddComponent<Text>();

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioSource Sound(GameObject on, string clip) {
        AudioSource source = on.AddComponent<AudioSource>();
        source.clip = Clip(clip);
        return source;
    }

    static void Menu() {
        // The materials and textures are shared with the level, since both scenes take them from
        // the same static fields.
        StartMenuScript menu = Make("Menu").AddComponent<StartMenuScript>();
        menu.playerMaterial = playerMaterial;
        menu.enemyMaterial = foxMaterial;
        menu.playerTexture = playerTexture;
        menu.enemyTexture = foxTexture;
        Click("Forest", menu.StartForest);
        menu.levelTwo = Click("Desert", menu.StartDesert);
        // levelTwo is handed to the menu script locked. Show lists it as "[Desert locked]" until
        // something makes it interactable.
        menu.levelTwo.interactable = false;
        Click("Load", menu.Load);
        Click("Save", menu.Save);
        Click("Exit", menu.ExitGame);

        GameObject panel = Make("Options");
        OptionMenuScript options = panel.AddComponent<OptionMenuScript>();
        options.hard = Make("Hard", "Untagged", panel).AddComponent<Toggle>();
        options.hard.onValueChanged.AddListener(options.Hard);
        options.volumeSlider = Make("Volume", "Untagged", panel).AddComponent<Slider>();
        // The slider's new value is dropped here, because SetVolume takes no argument.
        options.volumeSlider.onValueChanged.AddListener(value => options.SetVolume());
        Toggle mute = Make("Mute", "Untagged", panel).AddComponent<Toggle>();
        // Mute is set on before its listener is added, so building calls no Mute. Hard and Volume
        // start at off and 0.
        mute.isOn = true;
        mute.onValueChanged.AddListener(options.Mute);
    }

    /// <summary>The forest and the desert share one layout; README has its map.</summary>
    static void Level() {
        // The ground spans -50..50 on x and z.
        Box("Ground", "Untagged", 0, -0.5f, 0, 100, 1);
        // The 1-unit player box rests on the ground's top face, spanning y 0..1.
        GameObject player = Box("Player", "Player", 0, 0.5f, 0, 1, 1);
        player.AddComponent<Rigidbody>().drag = 1;
        player.AddComponent<AudioSource>();
        player.AddComponent<Animator>().AddBehaviour("Dash", new DashAnimation { material = playerMaterial, normal = playerTexture, dash = dashTexture });
        PlayerController playerCtrl = player.AddComponent<PlayerController>();
        playerCtrl.speed = 10;
        playerCtrl.jump = 8;
        playerCtrl.dashSpeed = 20;
        playerCtrl.jumpSound = Clip("jump");
        playerCtrl.dashSound = Clip("dash");
        playerCtrl.hitSound = Clip("hit");
        playerCtrl.leafSound = Clip("leaf");

        // The fox starts 30 units ahead of the player, at the centre of the Den.
        GameObject fox = Box("Fox", "Enemy", 0, 0.5f, 30, 1, 1);
        fox.AddComponent<Rigidbody>().drag = 1;
        fox.AddComponent<NavMeshAgent>();
        fox.AddComponent<AudioSource>();
        fox.AddComponent<Animator>();
        EnemyController foxCtrl = fox.AddComponent<EnemyController>();
        foxCtrl.speed = 8;
        foxCtrl.jump = 8;
        foxCtrl.dashSpeed = 10;
        foxCtrl.player = player;
        foxCtrl.jumpSound = Clip("fox jump");
        foxCtrl.dashSound = Clip("fox dash");
        // The patrol points are the corners of a 10-by-10 square around the fox's start, at the
        // same height.
        foxCtrl.points = new[] { (-5, 25), (5, 25), (5, 35), (-5, 35) }.Select(p => {
            Transform point = Make("Patrol point").transform;
            point.position = new Vector3(p.Item1, 0.5f, p.Item2);
            return point;
        }).ToArray();
        // As a trigger, the Den spans x -10..10, y 0..20 and z 20..40, around the fox and its
        // patrol square.
        Box("Den", "Den", 0, 10, 30, 20, 20, true);

        GameObject game = Make("GameController", "GameController");
        Sound(game, "music").Play();
        game.AddComponent<AnimatorScript>();
        PauseMenuScript pause = game.AddComponent<PauseMenuScript>();
        GameController gameCtrl = game.AddComponent<GameController>();
        gameCtrl.player = player;
        gameCtrl.enemy = fox;
        gameCtrl.playerMaterial = playerMaterial;
        gameCtrl.enemyMaterial = foxMaterial;
        gameCtrl.playerTexture = playerTexture;
        gameCtrl.enemyTexture = foxTexture;
        gameCtrl.hud = Make("HUD", "Untagged", game);
        gameCtrl.currentLeavesText = Label("Current leaves", gameCtrl.hud);
        gameCtrl.leavesLeftText = Label("Leaves left", gameCtrl.hud);
        gameCtrl.scoreText = Label("Score", gameCtrl.hud);
        gameCtrl.foxScoreText = Label("Fox's score", gameCtrl.hud);
        gameCtrl.infoText = Label("Info", gameCtrl.hud);
        gameCtrl.pauseMenu = Make("Pause menu", "Untagged", game);
        // Hidden at build, so Find, FindObjectsOfType and Show ignore this menu and its buttons
        // until it is activated.
        gameCtrl.pauseMenu.SetActive(false);
        Click("Load", pause.Load, gameCtrl.pauseMenu);
        Click("Save", pause.Save, gameCtrl.pauseMenu);
        Click("Quit", pause.Quit, gameCtrl.pauseMenu);
        gameCtrl.endMenu = Make("End menu", "Untagged", game);
        gameCtrl.endMenu.SetActive(false);
        gameCtrl.finalScoreText = Label("Final score", gameCtrl.endMenu);
        gameCtrl.finalFoxText = Label("Final fox score", gameCtrl.endMenu);
        gameCtrl.outcomeText = Label("Outcome", gameCtrl.endMenu);
        Click("Quit", pause.Quit, gameCtrl.endMenu);

        // Range(3, 6) gives z 3 to 8: six half-size leaves in a line straight ahead of the player.
        gameCtrl.pickups = Enumerable.Range(3, 6).Select(z => {
            GameObject leaf = Box("Leaf", "Pickup", 0, 0.5f, z, 0.5f, 0.5f, true);
            leaf.AddComponent<Rotator>();
            return leaf;
        }).ToList();
        // Nests, the lift and mud are plates level with the ground, so the player walks onto them.
        gameCtrl.nest = Box("Nest", "Nest", 0, -0.05f, -4, 2, 0.1f);
        Sound(gameCtrl.nest, "nest");
        // The second nest, at (-6, 24), is not given to the GameController and lies inside the
        // Den's bounds.
        Sound(Box("Nest", "Nest", -6, -0.05f, 24, 2, 0.1f), "nest");
        Box("Pit", "Pit", -6, 0.5f, 0, 2, 1, true);
        Box("Key", "Key", 6, 0.5f, 0, 0.5f, 0.5f, true).AddComponent<Rotator>();
        // Disabled, the lift gets no Update or Start. Once enabled, it takes 5 s to rise 10 units
        // at speed 2 and 5 s to come back down.
        LiftController lift = Box("Lift", "Lift", 6, -0.05f, 22, 3, 0.1f).AddComponent<LiftController>();
        lift.enabled = false;
        lift.height = 10;
        lift.speed = 2;
        Sound(Box("Mud", "Mud", 0, -0.05f, -8, 2, 0.1f), "mud");

        // The camera starts 10 units up and 10 behind the origin.
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(0, 10, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();
        Sound(Make("Button sound"), "button");
    }
}
