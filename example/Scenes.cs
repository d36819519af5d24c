// The game's scenes, settings asset and prefabs, made as Unity's scene and asset files would make
// them: each builder creates just the objects and field values that scene's scripts read. Art and
// sound are blank placeholders with a name (and a size or length).
using System.Linq;
using System.Reflection;
using GameSettings;
using GameSettings.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public partial class Game
{
    /// <summary>A placeholder address of this game's own store page.</summary>
    public const string StorePage = "https://play.google.com/store/apps/details?id=com.example.kidspuzzle";

    /// <summary>
    /// Every scene's scripts get this settings asset. BuildAssets makes it, with its categories and
    /// levels as assets, so the same objects outlast each scene load.
    /// </summary>
    public Settings settings;
    /// <summary>
    /// BuildAssets fills these once, and each scene's AudioManager is handed these same two
    /// objects.
    /// </summary>
    AudioManager.Sounds sounds;
    AudioManager.Music music;
    /// <summary>
    /// These are prefab roots made as assets, so they get no lifecycle calls and survive scene
    /// loads; scene scripts receive them in their prefab fields.
    /// </summary>
    GameObject fxPrefab, balloonPrefab, listItemPrefab, togglePrefab, cardPrefab;

    /// <summary>Sets a field as a scene file does, private [SerializeField] ones too.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Each name is the one SceneManager.LoadScene is given. The splash needs only its own script,
    /// with m_splashTime set to 1.
    /// </summary>
    void RegisterScenes()
    {
        Scene("SplashScreen", () => Add<SplashScreen>("SplashScreen").m_splashTime = 1);
        Scene("FirstTimeScreen", BuildFirstTimeScreen);
        Scene("IntroScreen", BuildIntroScreen);
        Scene("MainMenu", BuildMainMenu);
        Scene("Settings", BuildSettingsScreen);
        Scene("GamePlay", BuildGamePlay);
        Scene("MemoryGame", BuildMemoryGame);
    }

    /// <summary>Every scene also has the hold label, an event system and an AudioManager.</summary>
    void Scene(string name, System.Action build)
    {
        // The builder runs while Engine is loading, so no Awake happens until the common objects
        // below exist too. The printed line marks each load in the host's output.
        Engine.RegisterScene(name, () =>
        {
            System.Console.WriteLine("scene: " + name);
            build();
            // Every scene gets this label, so each hold button built above has a label to find.
            Add<Text>("HoldToActivateLabel").text = "Keep pressing";
            Add<EventSystem>("EventSystem");
            AudioManager audio = Add<AudioManager>("AudioManager");
            // Each scene gets a fresh AudioSource on its own AudioManager, while the clip sets are
            // the shared objects from BuildAssets. The fields are private, hence Set.
            Set(audio, "_audio", audio.gameObject.AddComponent<AudioSource>());
            Set(audio, "_sounds", sounds);
            Set(audio, "_music", music);
        });
    }

    /// <summary>
    /// A parentless object stays at the scene root; SetParent with false keeps the new object's
    /// local position rather than its world one.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Every button gets an Image as its graphic. A null onClick lets the caller add the listener
    /// later, as the Home and Ad buttons do once their component exists.
    /// </summary>
    static Button Btn(string name, UnityAction onClick = null, Transform parent = null)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// The host's hold command presses and releases this EventTrigger; HoldToActivateButton sits
    /// beside it on the same object.
    /// </summary>
    static Button HoldButton(string name)
    {
        Button button = Btn(name);
        button.gameObject.AddComponent<EventTrigger>();
        button.gameObject.AddComponent<HoldToActivateButton>();
        return button;
    }

    /// <summary>
    /// A blank clip has only a name and a length, which is 0.5 unless given.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip(name, length);

    static Sprite Art(string name) => new Sprite(name, 1, 1.5f);

    /// <summary>
    /// A root asset comes from Engine.Asset and so belongs to no scene. With a parent it is a plain
    /// GameObject hung under that asset, as used for the prefabs' child parts and the settings'
    /// categories and levels.
    /// </summary>
    T Asset<T>(string name, Transform parent = null) where T : Component
    {
        GameObject asset = parent == null ? Engine.Asset(name) : new GameObject(name);
        asset.transform.SetParent(parent, false);
        return asset.AddComponent<T>();
    }

    /// <summary>
    /// Runs once per Game, after Engine.Reset and before any scene is built, since every builder
    /// reads these fields.
    /// </summary>
    void BuildAssets()
    {
        sounds = new AudioManager.Sounds { placePiece = Clip("place"), misplace = Clip("misplace"), puzzleComplete = Clip("complete"), applause = Clip("applause"), pick = Clip("pick") };
        music = new AudioManager.Music { menu = Clip("menu-music", 60), gameplay = Clip("gameplay-music", 60) };
        fxPrefab = Asset<ParticleSystem>("FX").gameObject;
        balloonPrefab = Engine.Asset("Balloon");
        // A balloon's sprite is a child with a BoxCollider2D, so copies of the balloon can be hit
        // by the mouse. Engine sends the mouse messages to that child, the object the collider is
        // on.
        Asset<SpriteRenderer>("Sprite", balloonPrefab.transform).gameObject.AddComponent<BoxCollider2D>();
        listItemPrefab = Asset<Button>("ListItem").gameObject;
        Asset<Image>("Thumbnail", listItemPrefab.transform);
        togglePrefab = Asset<Toggle>("Toggle").gameObject;
        cardPrefab = Asset<Button>("Card").gameObject;
        cardPrefab.AddComponent<Image>();

        settings = Asset<Settings>("GameSettings");
        // IAP is on with the remove-ads product id set; the ads and puzzle configs keep their
        // defaults.
        settings.iapConfig = new IAPConfig { enableIAP = true, IAPRemoveAdsId = "remove_ads" };
        settings.adsConfig = new AdsConfig();
        settings.puzzleConfig = new PuzzleConfig();
        settings.memoryGameConfig = new MemoryGameConfig
        {
            cardBacks = new[] { Art("back-stars"), Art("back-stripes") },
            cards = new[] { "cat", "dog", "fish", "bird", "frog", "bear" }.Select(Art).ToArray()
        };
        // Each difficulty gives the puzzle size and the memory game's columns and card count. Easy
        // is a 2×2 puzzle with 4 cards in 2 columns; Hard is 4×4 with 12 cards in 4 columns.
        settings.difficulties = new[] { Difficulty("Easy", 2, 2, 4), Difficulty("Medium", 3, 3, 6), Difficulty("Hard", 4, 4, 12) };

        // Each category is created once and used both in the menu array and as the parent of its
        // levels below.
        MenuCategory animals = Category("Animals"), memory = Category("Memory"), vehicles = Category("Vehicles"), surprise = Category("Surprise");
        settings.menuCategories = new[] { animals, memory, vehicles, surprise };
        settings.level = new[]
        {
            Level("cow", animals, GameMode.JigsawPuzzle, Clip("moo", 1)),
            Level("duck", animals, GameMode.JigsawPuzzle),
            Level("pairs", memory, GameMode.MemoryGame),
            Level("pairs-again", memory, GameMode.MemoryGame),
            Level("truck", vehicles, GameMode.JigsawPuzzle),
            Level("rocket", surprise, GameMode.JigsawPuzzle)
        };
        // The indices follow the array above: level 3 is pairs-again, which plays again on next,
        // and level 5, rocket, is what the Surprise category launches.
        settings.level[3].playAgainOnNext = true;
        surprise.launchLevel = settings.level[5];
    }

    /// <summary>One mask per cell; the offsets put each piece's target on its own cell.</summary>
    static Difficulty Difficulty(string name, int size, int memoryColumns, int memoryCards) => new Difficulty
    {
        name = name,
        rows = size,
        columns = size,
        _puzzleMasks = Enumerable.Range(0, size * size)
            .Select(i => new PuzzleMaskConfig { _mask = new Material("mask " + i / size + "," + i % size), xOffset = -(i % size), yOffset = i / size })
            .ToArray(),
        memoryGameColumns = memoryColumns,
        memoryGameCards = memoryCards
    };

    MenuCategory Category(string title)
    {
        // Categories hang under the settings object, each with an image named after its
        // lower-cased title, so Animals gets animals.
        MenuCategory category = Asset<MenuCategory>(title, settings.transform);
        category.title = title;
        category.image = Art(title.ToLowerInvariant());
        return category;
    }

    /// <summary>A level's image has its pivot at the top left, where the puzzle places it.</summary>
    Level Level(string name, MenuCategory parent, GameMode mode, AudioClip voice = null)
    {
        // Levels hang under the settings object like the categories. Each level's image is named
        // after the level, and only cow gets a voice clip.
        Level level = Asset<Level>(name, settings.transform);
        level.image = new Sprite(name, 8, 8, 0, 1);
        level.parent = parent;
        level.mode = mode;
        level.voice = voice;
        return level;
    }

    GameObject DifficultySlider(UnityAction onChange)
    {
        Slider slider = Add<Slider>("DifficultySlider");
        // The new value is not passed on; onChange is called with no argument.
        slider.onValueChanged.AddListener(value => onChange());
        return slider.gameObject;
    }

    void BuildFirstTimeScreen()
    {
        FirstTimeScreen screen = Add<FirstTimeScreen>("FirstTimeScreen");
        screen.m_gameSettings = settings;
        // The slider and label go into the screen's fields, and OK calls its click handler.
        // SettingsMenu below is wired the same way, plus a Home button.
        screen.m_difficultySlider = DifficultySlider(screen.OnSliderValueChanged);
        screen.m_difficultyLabel = Add<Text>("DifficultyLabel").gameObject;
        Btn("OK", screen.OnOkButtonClick);
    }

    void BuildSettingsScreen()
    {
        SettingsMenu menu = Add<SettingsMenu>("SettingsMenu");
        menu.m_gameSettings = settings;
        menu.m_difficultySlider = DifficultySlider(menu.OnSliderValueChanged);
        menu.m_difficultyLabel = Add<Text>("DifficultyLabel").gameObject;
        Button home = Btn("Home");
        // HomeButton is added first so its GoToMainMenu can be the click listener, which is why
        // Btn gets no onClick here.
        home.onClick.AddListener(home.gameObject.AddComponent<HomeButton>().GoToMainMenu);
    }

    void BuildIntroScreen()
    {
        IntroScreen intro = Add<IntroScreen>("IntroScreen");
        Btn("Play", intro.OnPlayClicked);
        // Exit is a hold button, so the host's hold command presses it rather than click.
        intro.m_exitButton = HoldButton("Exit").gameObject;
        Button ad = Btn("Ad");
        AdButton adButton = ad.gameObject.AddComponent<AdButton>();
        // The ad button gets this game's store-page constant as its address.
        adButton.m_AdUrl = StorePage;
        ad.onClick.AddListener(adButton.OnClicked);
        Add<Animator>("Mascot").gameObject.AddComponent<StartAnimationRandomFrame>();
    }

    void BuildMainMenu()
    {
        MainMenu.MainMenu menu = Add<MainMenu.MainMenu>("MainMenu");
        // _gameSettings is private, hence Set; the menu's other fields here are public.
        Set(menu, "_gameSettings", settings);
        menu._scrollSnap = Add<ScrollSnap>("ScrollSnap");
        menu.m_LevelsList = new GameObject("LevelsList");
        // The level list is a child of the ScrollSnap, which the host's page command finds by
        // type.
        menu.m_LevelsList.transform.SetParent(menu._scrollSnap.transform, false);
        menu.m_ListItemPrefab = listItemPrefab;
        menu.m_UpButton = Btn("Up");
        menu.m_SettingsButton = HoldButton("Settings").gameObject;
        menu.m_Pagination = new GameObject("Pagination");
        menu.m_PaginationTogglePrefab = togglePrefab;
        menu.m_ItemsPerPage = 3;
        // Active when the scene loads, so its hold button finds the label; the menu hides it.
        menu.m_RemoveAdsButton = HoldButton("RemoveAds").gameObject;
        menu.m_RemoveAdsButton.AddComponent<IAPButtonHelper>()._settings = settings;

        MobilityAdsController ads = Add<MobilityAdsController>("MobilityAds");
        // MoreGames is a plain button. The slide-show panel's buttons, image and title are made as
        // its children, so hiding the panel object hides them with it.
        ads.m_moreGamesPanel = Btn("MoreGames").gameObject;
        ads.m_slideShowPanel = new GameObject("SlideShow");
        Transform panel = ads.m_slideShowPanel.transform;
        ads.m_closeSlideShowButton = Btn("CloseSlideShow", null, panel);
        ads.m_nextAd = Btn("NextAd", null, panel);
        ads.m_prevAd = Btn("PrevAd", null, panel);
        ads.m_openStorePage = Btn("OpenStore", null, panel);
        ads.m_currentAdImage = Add<Image>("AdImage", panel);
        ads.m_currentAdTitle = Add<Text>("AdTitle", panel);
        // There are two ads; their store links are built from each id, and the App Store link is
        // built from the number.
        ads.m_adsList = new[] { GameAd("Memory Match", "memorymatch", 1), GameAd("Colour Fun", "colourfun", 2) };
    }

    static GameAd GameAd(string title, string id, int appleId) => new GameAd
    {
        image = Art(id),
        gameTitle = title,
        googlePlayLink = "https://play.google.com/store/apps/details?id=com.example." + id,
        amazonLink = "https://www.amazon.com/gp/mas/dl/android?p=com.example." + id,
        appStoreLink = "https://apps.apple.com/app/id" + appleId
    };

    /// <summary>The camera, the wooden board and the balloons, shared by both games.</summary>
    BalloonsManager Stage(out GameObject wood)
    {
        // The camera is tagged MainCamera so Camera.main finds it. Engine casts mouse clicks
        // through Camera.main, so a scene without this camera gets no mouse hits.
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        SpriteRenderer board = Add<SpriteRenderer>("WoodenBackground");
        board.sprite = new Sprite("wood", 20, 10);
        wood = board.gameObject;
        BalloonsManager balloons = Add<BalloonsManager>("BalloonsManager");
        // The manager's fields are private. The second balloon set has moveUp false, while the
        // first keeps its default.
        Set(balloons, "_numberOfBalloons", 5);
        Set(balloons, "_balloonSpeed", 3f);
        Set(balloons, "_popSounds", new[] { Clip("pop"), Clip("pop-high") });
        Set(balloons, "_balloonSets", new[]
        {
            new BalloonSet { balloons = new[] { Art("balloon-red"), Art("balloon-blue") } },
            new BalloonSet { balloons = new[] { Art("balloon-snow") }, moveUp = false }
        });
        // The balloons get the wood board as their background, plus the shared FX and balloon
        // prefabs.
        Set(balloons, "_background", wood);
        Set(balloons, "_fxPrefab", fxPrefab);
        Set(balloons, "m_balloonPrefab", balloonPrefab);
        return balloons;
    }

    void BuildGamePlay()
    {
        SquarePuzzle puzzle = Add<SquarePuzzle>("SquarePuzzle");
        // Stage writes the board straight into the puzzle's m_woodenBackground through out, and
        // its BalloonsManager goes into a private field.
        Set(puzzle, "_balloonsManager", Stage(out puzzle.m_woodenBackground));
        Set(puzzle, "_gameSettings", settings);
        Set(puzzle, "_fxPrefab", fxPrefab);
        puzzle.m_numberOfVisiblePieces = 3;
        // There are three start positions, one per visible piece, all left at zero.
        puzzle.m_pieceStartPos = new Vector2[3];
        UIManager ui = Add<UIManager>("UIManager");
        Set(ui, "_gameSettings", settings);
        ui._backButton = HoldButton("Back");
        ui._nextLevel = Btn("Next");
        // The UIManager reaches the puzzle only after its own fields are set.
        Set(puzzle, "_uiManager", ui);
    }

    void BuildMemoryGame()
    {
        MemoryGame game = Add<MemoryGame>("MemoryGame");
        game.m_settings = settings;
        // The memory game takes no board reference, so Stage's board is discarded.
        game._balloonsManager = Stage(out _);
        game.m_canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)game.m_canvas.transform).rect = new Rect(0, 0, Screen.width, Screen.height);
        game.m_cardsParent = Add<GridLayoutGroup>("Cards", game.m_canvas.transform).gameObject;
        game.m_cardPrefab = cardPrefab;
        game._fxPrefab = fxPrefab;
        game.m_backButton = HoldButton("Back");
        game.m_nextButton = Btn("Next");
    }
}
