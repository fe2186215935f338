// The host: does the engine player's part for the game. Build() makes the scene in code with the
// game's scripts wired as the scene would have them; Main() runs frames and turns typed commands
// into pointer moves, taps and key presses.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds the game scene in code and then drives it from text commands. Build resets the engine,
/// creates each object through Make and Button, and hands the scripts their references by writing
/// fields directly. Only after that does it load the scene and run one frame, so Awake and Start
/// see a fully wired scene. Command looks objects up by name in the engine's object list and maps
/// their world positions to screen points through the main camera. Show reads the same list.
/// </summary>
public static class Host
{
    /// The block prefab, kept out of the scene.
    public static GameObject Prefab;

    public static void Main()
    {
        // Set when a script calls Application.Quit, so the loop stops after the command that
        // caused it.
        bool quit = false;
        Application.quitting += () => quit = true;
        Build();
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Console.Write(Command(line));
    }

    /// Builds and loads the scene: every object the scripts name, at the positions the code uses.
    public static void Build()
    {
        // Command parses with float.Parse and Show prints with "0.00"; the invariant culture keeps
        // the decimal separator a dot.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Clears objects, saved values, input and the clock, so calling Build again starts a fresh
        // game.
        Engine.Reset();
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        var manager = new GameObject("SenceManager");
        var SM = manager.AddComponent<SenceManager>();
        var AM = manager.AddComponent<AudioManager>();
        AM.Music = manager.AddComponent<AudioSource>();
        AM.Sound = manager.AddComponent<AudioSource>();
        AM.Music.clip = new AudioClip { name = "Music" };
        AM.Clips = new[] { "Click", "Hit", "Crash", "Levelup" }.Select(n => new AudioClip { name = n }).ToArray();
        var title = SM.Title = new GameObject("Title");
        var main = SM.Main = new GameObject("Main");
        var ending = SM.Ending = new GameObject("Ending");

        var cube = Make<tk2dSprite>("Cube", null, 0, 0);
        // Once it is out of the object list, the block is never updated, drawn, tapped or found by
        // name; CreatPrefabScript clones it in through CPS.Cube.
        Engine.objects.Remove(Prefab = cube.gameObject);
        cube.gameObject.AddComponent<Collider>().isTrigger = true;
        cube.collider.size = new Vector3(0.5f, 0.5f, 1);
        var CPS = Make<tk2dSprite>("TopArea", main, 0, 4.2f).gameObject.AddComponent<CreatPrefabScript>();
        CPS.Cube = cube.gameObject.AddComponent<CubePrefabScript>();
        var GM = main.AddComponent<GameManager>();
        GM.TouchArea = Make<tk2dSprite>("TouchArea", main, 0, -1.5f);
        GM.Plant = Button<PlantManager>("Plant", GM.TouchArea.gameObject, 0, 0, 1.2f, 0.4f);
        GM.PlantAp = Make<tk2dSprite>("PlantAp", main, 0, -4.5f);
        GM.LevelLine = Make<tk2dSprite>("LevelLine", main, 0, 2.3f);
        // A zero scale gives the plant a box of no size, so taps miss it and contact checks skip
        // it until it is scaled up.
        GM.Plant.transform.localScale = new Vector3(0, 0, 0);
        var lives = Enumerable.Range(1, 5).Select(i => Make<tk2dSprite>("life" + i, main, i * 0.5f - 1.5f, 4.2f, -0.1f)).ToArray();
        (GM.life1, GM.life2, GM.life3, GM.life4, GM.life5) = (lives[0], lives[1], lives[2], lives[3], lives[4]);
        // At 6.4 by 10 the card covers about the whole view, and at z = -2 it lies in front of the
        // z = 0 buttons, so taps land on it first while it is shown.
        var help = CPS.Help = Button<HelpScript>("Help", main, 0, 0, 6.4f, 10, -2).GetComponent<tk2dSprite>();

        var PM = GM.Plant;
        (PM.SM, PM.CPS, PM.Cp, PM.Main, PM.help, PM.TouchArea) = (SM, CPS, CPS.Cube, main, help, GM.TouchArea);
        PM.TopArea = CPS.GetComponent<tk2dSprite>();
        PM.ScoreText = Make<TextMesh>("Score", main, -2.6f, 4.6f);
        PM.LevelText = Make<TextMesh>("Level", main, 0, 0, -1);
        PM.TimeText = Make<TextMesh>("Time", main, 0, 4.6f);
        PM.TimeLive = Make<tk2dClippedSprite>("TimeLive", main, 0, 4.2f, -0.1f);
        var bursts = new[] { "BrokenRED", "BrokenYel", "BrokenBlue", "BrokenPur", "BrokenGre" }.Select(n =>
        {
            var burst = new GameObject(n);
            burst.transform.parent = main.transform;
            return burst.AddComponent<ParticleSystem>();
        }).ToArray();
        (PM.BrokenRED, PM.BrokenYel, PM.BrokenBlue, PM.BrokenPur, PM.BrokenGre) = (bursts[0], bursts[1], bursts[2], bursts[3], bursts[4]);

        // Promot takes no taps, but SelectModeTween turns its collider off and on like the buttons'.
        SM.Promot = Button<tk2dSprite>("Promot", title, -0.8f, -4f);
        SM.GameStart = Button<SelectModeScript>("GameStart", title, 0.8f, -3f).GetComponent<tk2dSprite>();
        SM.GameStart.GetComponent<SelectModeScript>().SM = SM;
        // The three mode buttons and Restart all need the same five references, so this sets them
        // in one place.
        GameStartScript Mode(string name, GameObject parent, float x, float y, float z)
        {
            var button = Button<GameStartScript>(name, parent, x, y, z: z);
            (button.SM, button.Help, button.CPS, button.AM, button.Main) = (SM, help, CPS, AM, main);
            return button;
        }
        // The mode buttons are parked off screen at x = 7, at the heights InitTitle uses.
        SM.ClassMode = Mode("ClassMode", title, 7, -2.5f, 0).GetComponent<tk2dSprite>();
        SM.ZenMode = Mode("ZenMode", title, 7, -3.5f, 0).GetComponent<tk2dSprite>();
        SM.ArcadeMode = Mode("ArcadeMode", title, 7, -4.5f, 0).GetComponent<tk2dSprite>();
        Button<MusicButten>("Music", title, 2.6f, 4.4f).AM = AM;
        Button<FeedBackScript>("FeedBack", title, -2.6f, 4.4f);

        var EM = ending.AddComponent<EndingManager>();
        EM.ScoreText = Make<tk2dTextMesh>("EndScore", ending, 0, 2);
        EM.BestScoreText = Make<tk2dTextMesh>("BestScore", ending, 0, 1);
        EM.PM = PM;
        Mode("Restart", ending, 0, -1, -3);
        Button<PromotScript>("Share", ending, 0, -2.5f, z: -3).PM = PM;
        Button<ToMuneScript>("ToMune", ending, 0, -4, z: -3).SM = SM;
        // Until Load the engine calls no Awake or OnEnable, so every field above is set before any
        // script runs; the frame then calls Start, which starts the music.
        Engine.Load();
        Engine.Frame();
    }

    /// An object with a renderer and the component T; a sprite starts on the frame of its own name.
    static T Make<T>(string name, GameObject parent, float x, float y, float z = 0) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.localPosition = new Vector3(x, y, z);
        obj.AddComponent<Renderer>();
        var component = obj.AddComponent<T>();
        (component as tk2dSprite)?.SetSprite(name);
        return component;
    }

    /// A sprite with a collider of the given size, and the script T.
    static T Button<T>(string name, GameObject parent, float x, float y, float width = 1.6f, float height = 0.8f, float z = 0)
        where T : MonoBehaviour, new()
    {
        var obj = Make<tk2dSprite>(name, parent, x, y, z).gameObject;
        obj.AddComponent<Collider>().size = new Vector3(width, height, 1);
        // For T = tk2dSprite, as with Promot, this returns the sprite Make already added instead
        // of adding a second one.
        return obj.GetComponent<T>() ?? obj.AddComponent<T>();
    }

    /// <summary>
    /// Returns the earliest-created match; spawned blocks are all named Cube, so "tap Cube" picks
    /// the oldest block still in the scene.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);

    /// Runs one typed command and returns what it prints.
    public static string Command(string line)
    {
        // Splits into at most two parts, so a name may contain spaces; a blank line gives no parts
        // and reaches the null case.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap" when words.Length == 2:
                var target = Find(words[1]);
                if (target == null) return $"no object {words[1]}\n";
                // Tap hits the front-most collider under that point, which may be another object,
                // so the reply names what was actually hit.
                var hit = Engine.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
                return hit == null ? $"tap {words[1]}: nothing hit\n" : $"tap {words[1]}: hit {hit.name}\n";
            case "point" when words.Length == 2:
                // Only x is set, and world y = 0 maps to screen y 480; for "point 1" the screen x
                // is 1 × 96 + 320 = 416.
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(words[1]), 0, 0));
                return "";
            case "wait" when words.Length == 2:
                // Runs round(S / deltaTime) frames: at 1/30 s per frame, "wait 1" runs 30 frames
                // and "wait 0.01" runs none.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Time.deltaTime); i > 0; i--) Engine.Frame();
                return "";
            case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
                Engine.Key(key);
                // Key presses are cleared at the end of each frame, so one frame runs here for
                // scripts to see the press.
                Engine.Frame();
                return "";
            case "show":
                return Show();
            case null:
                return "";
            default:
                return "commands: tap NAME, point X, wait S, key escape, show\n";
        }
    }

    /// The screen: screens shown, each visible object, the falling blocks, score, level and lives.
    static string Show()
    {
        var text = new StringBuilder("screens:");
        foreach (var screen in new[] { "Title", "Main", "Ending" }.Where(n => Find(n).activeSelf)) text.Append(' ').Append(screen);
        text.AppendLine();
        // Only objects that are active in the hierarchy and have an enabled renderer are listed;
        // the particle bursts have no renderer and never appear.
        foreach (var obj in Engine.objects.Where(g => g.activeInHierarchy && g.renderer?.enabled == true))
        {
            var block = obj.GetComponent<CubePrefabScript>();
            var sprite = obj.GetComponent<tk2dSprite>();
            text.Append($"  {(block != null ? "block " : "")}{obj.name} ({obj.transform.position.x:0.00}, {obj.transform.position.y:0.00}) ");
            text.Append(sprite != null ? sprite.spriteName : $"\"{obj.GetComponent<TextMesh>()?.text ?? obj.GetComponent<tk2dTextMesh>()?.text}\"");
            if (sprite is tk2dClippedSprite clipped) text.Append($" clip {clipped.ClipRect.x:0.00}");
            // Printed only when the scale is not 1; for example, the plant prints "scale 0.00"
            // while it is at zero scale.
            if (obj.transform.localScale.x != 1) text.Append($" scale {obj.transform.localScale.x:0.00}");
            if (obj.renderer.alpha < 1) text.Append($" alpha {obj.renderer.alpha:0.00}");
            if (obj.collider?.enabled == false) text.AppendLine(" (collider off)");
            else text.AppendLine();
        }
        var PM = Find("Plant").GetComponent<PlantManager>();
        return text.AppendLine($"score {PM.score} level {PM.level} lives {PM.life}").ToString();
    }
}
