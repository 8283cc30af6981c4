// The start: does the engine's host part. It builds the scenes in code (only the objects and fields
// the scripts use, each button wired by name), registers the prefabs, runs the frames, feeds typed
// input and prints the screen. Missing art is a blank placeholder.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Seconds per simulated frame; Run turns a duration into a count of Engine.Step calls of this
    /// length, so wait 1 runs 50 frames.
    /// </summary>
    const float Frame = 0.02f;
    /// <summary>
    /// Panels that Show names when GameObject.Find sees them; Find skips inactive objects, so a
    /// panel still hidden, or one under a hidden parent, is not listed.
    /// </summary>
    static readonly string[] screens = { "SaveMe", "Over", "Buy", "Exit", "Pause" };
    /// <summary>
    /// The Game or Learn component that Build added last; Board reads its private animals field.
    /// </summary>
    static MonoBehaviour board;
    static Image hammerMask, changeMask;
    static Text scoreText, goldText;
    static GameScreen gameScreen;

    /// <summary>
    /// Prints the first screen, then echoes each input line and answers with the new screen, or
    /// with the usage line when Command rejects it; it stops when ReadLine gives null at end of
    /// input.
    /// </summary>
    static void Main()
    {
        Start();
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line) ? Show() : "commands: drag X1 Y1 X2 Y2 | tap X Y | press NAME | wait SECONDS");
        }
    }

    public static void Start()
    {
        // Animal1 to Animal8 get id i; ids 1 to 6 get state 1, while 7 and 8 get a state equal to
        // their id, which Show prints as x and X.
        for (int i = 1; i <= 8; i++)
        {
            Animal animal = Prefab("Animal/Animal" + i).AddComponent<Animal>();
            animal.id = i;
            animal.state = i <= 6 ? 1 : i;
        }
        foreach (string path in new[] { "Animal/LL", "Animal/BK", "Animal/TeXiao", "Animal/Boom", "scene1", "scene2", "scene3", "scene4", "scene5", "scene6" })
        {
            Prefab(path);
        }
        // The add-sound prefab that Build hands to Game as addSoundPrefab.
        GameObject addSound = Make("AddSound");
        addSound.AddComponent<AudioSource>();
        Resources.Register("Sound/Add", addSound);
        // BeginScene builds nothing and only asks for the next level: Game when PlayerPrefs
        // IsFrist holds 99, else Learn, so a missing key (GetInt gives 0) starts in Learn.
        Engine.AddScene("BeginScene", () => Application.LoadLevel(PlayerPrefs.GetInt("IsFrist") == 99 ? "Game" : "Learn"));
        Engine.AddScene("Game", () => Build(false));
        Engine.AddScene("Learn", () => Build(true));
        // Load runs BeginScene at once, which only records the next level; the first Step swaps in
        // Game or Learn at its end, and the second runs the new scripts' Awake and Start.
        Engine.Load("BeginScene");
        Run(2 * Frame);
    }

    static GameObject Prefab(string path)
    {
        // The object is named after the last path segment: Animal/Animal3 gives Animal3, and
        // scene1, with no slash, gives index -1 + 1 = 0 and keeps its whole name.
        GameObject prefab = Make(path.Substring(path.LastIndexOf('/') + 1));
        prefab.AddComponent<SpriteRenderer>();
        // Register takes the object out of the scene, so its scripts never run; only copies made
        // by Instantiate join the frame loop.
        Resources.Register(path, prefab);
        return prefab;
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent == null ? null : parent.transform;
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Button Button(string name, GameObject parent, Action click, float x = 0)
    {
        Button button = Add<Button>(name, parent);
        button.transform.position = new Vector3(x, -5.3f, 0);
        button.onClick.AddListener(click);
        return button;
    }

    // "Game", or "Learn" with Learn in place of Game and the hand hint.
    static void Build(bool learn)
    {
        // Build makes one camera, which Point takes as Camera.allCameras[0].
        Camera camera = Add<Camera>("Main Camera");
        camera.orthographicSize = 5.68f;
        camera.transform.position = new Vector3(0, 0, -10);
        GameFIT fit = Add<GameFIT>("GameFIT");
        fit.mCamera = camera;
        fit.bg_1 = Make("Background1");
        fit.bg_2 = Make("Background2");
        GameObject sceneAnimal = Make("SceneAnimal");
        sceneAnimal.AddComponent<SpriteRenderer>();
        sceneAnimal.AddComponent<GameSceneAnimal>();

        GameObject ui = Make("GameScreen");
        gameScreen = ui.AddComponent<GameScreen>();
        gameScreen.m_TimeBg = Add<Image>("TimeBg", ui);
        gameScreen.m_TimeDown = Add<Image>("TimeDown", ui);
        gameScreen.m_Time = Add<Image>("Time", ui);
        gameScreen.m_Mask = Add<Image>("Mask", ui);
        gameScreen.m_mx1 = Add<Image>("mx1", ui);
        gameScreen.m_mx2 = Add<Image>("mx2", ui);
        gameScreen.m_LuBi = goldText = Add<Text>("Gold", ui);
        gameScreen.m_Score = scoreText = Add<Text>("Score", ui);
        // SaveMe, Over and Buy start inactive, so press cannot reach their buttons, which Find
        // skips, until something activates the panel.
        GameObject saveMe = Make("SaveMe", ui, false);
        Button("Btn_Yes", saveMe, gameScreen.SaveMeYes);
        Button("Btn_No", saveMe, gameScreen.SaveMeNo);
        GameObject over = Make("Over", ui, false);
        OverScreen overScreen = over.AddComponent<OverScreen>();
        overScreen.m_Score = Add<Text>("OverScore", over);
        overScreen.m_MaxScore = Add<Text>("OverMaxScore", over);
        GameObject buy = Make("Buy", ui, false);
        Button("Btn_BuyClose", buy, gameScreen.HideBuyScreen);
        // The store sits at the scene's root but is given the same Gold text as GameScreen.
        GameObject shop = Make("ADAndIAP");
        ADAndIAP store = shop.AddComponent<ADAndIAP>();
        store.m_LuBi = goldText;
        Button("Btn_Buy099", buy, store.Buy099);
        Button("Btn_Buy499", buy, store.Buy499);
        Button("Btn_Buy999", buy, store.Buy999);
        gameScreen.m_SaveMeScreen = saveMe;
        gameScreen.m_OverScreen = over;
        gameScreen.m_BuyScreen = buy;
        gameScreen.m_ExitScreen = Make("Exit", ui, false);
        gameScreen.m_ADAndIAP = shop;

        GameButtonEvent buttonEvent = Add<GameButtonEvent>("ButtonEvent");
        buttonEvent.m_Mask = Add<Image>("PauseMask");
        buttonEvent.m_PauseScreen = Make("Pause", null, false);
        Button("Btn_Resume", buttonEvent.m_PauseScreen, buttonEvent.ResumeGame);
        Button("Btn_PauseRestart", buttonEvent.m_PauseScreen, buttonEvent.ResetGame);
        Button("Btn_PauseHome", buttonEvent.m_PauseScreen, buttonEvent.BackHome);
        Button("Btn_Restart", over, buttonEvent.ResetGame);
        Button("Btn_Home", over, buttonEvent.BackHome);
        gameScreen.m_Pause = Button("Btn_Pause", ui, buttonEvent.PauseGame, 2.6f);
        Add<AnimalMove>("Cloud").transform.position = new Vector3(0, 4.5f, 6);

        hammerMask = Add<Image>("HammerMask");
        changeMask = Add<Image>("ChangeMask");
        GameObject sound = Make(learn ? "Learn" : "Game");
        sound.AddComponent<AudioSource>();
        if (learn)
        {
            GameObject handObject = Make("Hand");
            handObject.AddComponent<SpriteRenderer>();
            handObject.AddComponent<Hand>();
            Learn tutorial = sound.AddComponent<Learn>();
            tutorial.m_ScoreText = scoreText;
            tutorial.m_Animal_Object = sceneAnimal;
            tutorial.m_GameScreen = ui;
            tutorial.m_CZMask = hammerMask;
            tutorial.m_JHMask = changeMask;
            tutorial.m_HandObejct = handObject;
            tutorial.m_TimeMask = Add<Image>("TimeMask");
            tutorial.m_Mask = Add<Image>("LearnMask");
            gameScreen.m_Hammer = Button("Btn_Hammer", ui, tutorial.CZAnimal, -1.8f);
            gameScreen.m_Change = Button("Btn_Change", ui, tutorial.IsChangeAnimal, -0.6f);
            gameScreen.m_Refresh = Button("Btn_Refresh", ui, tutorial.ResetAnimals, 0.6f);
            gameScreen.m_Hourglass = tutorial.m_Hourglass = Button("Btn_Hourglass", ui, () => tutorial.AddTime(), 1.8f);
            board = tutorial;
        }
        else
        {
            Game game = sound.AddComponent<Game>();
            game.m_Animal_Object = sceneAnimal;
            game.m_GameScreen = ui;
            game.m_CZMask = hammerMask;
            game.m_JHMask = changeMask;
            game.m_SBSound_GameObject = Make("SBSound");
            game.m_SBSound_GameObject.AddComponent<AudioSource>();
            game.addSoundPrefab = (GameObject)Resources.Load("Sound/Add");
            game.m_ScoreText = scoreText;
            // Unlike in Learn, the hourglass here calls GameScreen.AddTime rather than the board
            // script.
            gameScreen.m_Hammer = Button("Btn_Hammer", ui, game.CZAnimal, -1.8f);
            gameScreen.m_Change = Button("Btn_Change", ui, game.IsChangeAnimal, -0.6f);
            gameScreen.m_Refresh = Button("Btn_Refresh", ui, game.ResetAnimals, 0.6f);
            gameScreen.m_Hourglass = Button("Btn_Hourglass", ui, () => gameScreen.AddTime(), 1.8f);
            board = game;
        }
    }

    static void Run(float seconds)
    {
        // Always at least one step; the count is rounded half to even, so wait 0.03 (1.5 frames)
        // runs 2 steps, while 0.01 (0.5 frames) rounds to 0 and is raised to 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Frame)); i++)
        {
            Engine.Step(Frame);
        }
    }

    // The screen point over a cell's centre, through the camera.
    static void Point(int x, int y)
    {
        // Cells are 0.7 apart from (-2.17, -3.77) at z 10; if the camera stays at (0,0,-10) with
        // size 5.68 on a 1080x1920 screen, cell (0,0) maps near pixel (173, 323) and cell (7,7)
        // near (1001, 1151).
        Input.mousePosition = Camera.allCameras[0].WorldToScreenPoint(new Vector3(-2.17f + x * 0.7f, -3.77f + y * 0.7f, 10));
    }

    public static bool Command(string line)
    {
        // Words split on spaces; n holds each word as a number, 0 where it doesn't parse, so tap a
        // b taps cell (0,0); n[0] is the verb.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int[] n = Array.ConvertAll(w, s => { int v; return int.TryParse(s, out v) ? v : 0; });
        switch (w.Length > 0 ? w[0] : string.Empty)
        {
            // Press over the first cell for one frame, move to the second for another, then
            // release for a third; Engine.Step clears the press and release flags after each
            // frame, so each is seen in one frame only.
            case "drag" when w.Length == 5:
                Point(n[1], n[2]);
                Input.SetButton(true);
                Run(Frame);
                Point(n[3], n[4]);
                Run(Frame);
                Input.SetButton(false);
                Run(Frame);
                return true;
            case "tap" when w.Length == 3:
                Point(n[1], n[2]);
                Input.SetButton(true);
                Run(Frame);
                Input.SetButton(false);
                Run(Frame);
                return true;
            // A missing, hidden or disabled button is passed over silently, but a frame still runs
            // and the command counts as done, so the screen is reprinted.
            case "press" when w.Length == 2:
                GameObject o = GameObject.Find(w[1]);
                Button button = o == null ? null : o.GetComponent<Button>();
                if (button != null && button.isActiveAndEnabled)
                {
                    button.onClick.Invoke();
                }
                Run(Frame);
                return true;
            case "wait" when w.Length == 2:
                float seconds;
                // Invariant culture, so 0.5 parses whatever the machine's locale; a number that
                // doesn't parse returns false and the usage line is shown.
                if (!float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    return false;
                }
                Run(seconds);
                return true;
        }
        return false;
    }

    // The tile on each cell, as the scene's Game or Learn holds them.
    public static Animal[,] Board()
    {
        // Reflection on the board script's own type: the private field must be declared on that
        // class, as these flags don't reach a base class's private fields, and Build must have run
        // so board is not null.
        return (Animal[,])board.GetType().GetField("animals", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
    }

    static string Show()
    {
        StringBuilder s = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
        Animal[,] animals = Board();
        for (int y = 7; y >= 0; y--)
        {
            s.Append(y + " |");
            for (int x = 0; x < 8; x++)
            {
                // No board array, or an empty cell, prints as a dot.
                Animal a = animals == null ? null : animals[x, y];
                // Each tile shows its id and the glyph at index state - 1: state 1 a space, 2 *, 3
                // #, 4 ~, 7 x, 8 X.
                s.Append(a == null ? " . " : " " + a.id + " *#~  xX"[a.state - 1]);
            }
            s.Append('\n');
        }
        s.Append("    0  1  2  3  4  5  6  7\n");
        s.AppendFormat("score {0}  gold {1} ({2})  time {3:0.0}  state {4}\n", scoreText.text, goldText.text, GameData.gold, gameScreen.allTime, GameData.State);
        s.Append("screens:");
        foreach (string name in screens)
        {
            if (GameObject.Find(name) != null)
            {
                s.Append(" " + name);
            }
        }
        s.Append(hammerMask.enabled ? " hammer" : string.Empty).Append(changeMask.enabled ? " force-swap" : string.Empty);
        // Over is found only while active, so the final and best scores appear only once that
        // panel is shown.
        GameObject over = GameObject.Find("Over");
        if (over != null)
        {
            OverScreen o = over.GetComponent<OverScreen>();
            s.Append("  (final " + o.m_Score.text + ", best " + o.m_MaxScore.text + ")");
        }
        return s.ToString();
    }
}
