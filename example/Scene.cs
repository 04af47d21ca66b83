// The host's part of the game: builds in code the scene that Unity would load, with the scripts joined
// as the game joins them. Art and sound are blank placeholders with names only.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every new GameObject adds itself to the engine's object list, so Build calls Engine.Reset first;
/// otherwise the previous scene would stay beside the new one.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Lane heights from top to bottom. An index here matches PlayerController.currentPosition, 0
    /// to 2, and the player starts in lanes[1].
    /// </summary>
    static readonly float[] lanes = { -0.4f, -1.7f, -3.0f };
    static readonly float[] laneScales = { 0.8f, 1, 1.2f };

    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Names are numbered from 0: Arts("GoatRun", 6) gives GoatRun0 to GoatRun5.
    /// </summary>
    static Sprite[] Arts(string name, int count) => Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray();
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// The parent is linked first and localPosition is set after, so x, y and z are relative to the
    /// parent. In the other order, parenting would keep them as world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, string tag = "Untagged", float z = 0)
    {
        var o = new GameObject(name) { tag = tag };
        if (parent != null) o.transform.parent = parent.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static GameObject Picture(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        var o = Make(name, x, y, parent, tag);
        o.AddComponent<SpriteRenderer>().sprite = Art(name);
        return o;
    }

    // A clickable sprite: a 2D box collider of the given size.
    static GameObject Button(string name, float x, float y, GameObject parent = null, float width = 1, float height = 1, string tag = "Untagged", int layer = 0)
    {
        // The layer stays 0 except for the close, advert and row buttons of the more-games screen,
        // which get 8.
        var o = Picture(name, x, y, parent, tag);
        o.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        o.layer = layer;
        return o;
    }

    static TextMesh Text(string name, float x, float y, GameObject parent = null, string text = "")
    {
        var t = Make(name, x, y, parent).AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    // A lane object or powerup: it moves with its layer and collides in 3D.
    static GameObject Thing(string name, string tag)
    {
        // Marked as a prefab, the object stays out of the scene, so its scripts get no Start or
        // Update. Copies made by Instantiate are in the scene and carry the components added after
        // the marking.
        var o = Engine.Prefab(Picture(name, 0, 0, null, tag));
        o.AddComponent<BoxCollider>();
        o.AddComponent<ObjectManager>();
        return o;
    }

    static void Spawner(string tag, float interval, params GameObject[] prefabs)
    {
        // The object is named and tagged by tag, so PlayerController's lookup of the ObjectSpawner
        // tag finds the first spawner. All three lane fields hold the same array instance.
        var s = Make(tag, 0, 0, null, tag).AddComponent<ObjectSpawn>();
        s.lane0Prefabs = s.lane1Prefabs = s.lane2Prefabs = prefabs;
        s.laneScales = laneScales;
        s.lanePositions = lanes;
        s.objectSpawnSpeed = interval;
        s.spawnedObjects = new List<GameObject>();
    }

    /// <summary>Builds the scene: the menu at y 12, the game at y 0, the opening at y -12, more games at y 24.</summary>
    public static void Build()
    {
        // Must run first: it clears the objects, coroutines, clock, input, opened URLs and
        // keyboard before anything new is made.
        Engine.Reset();
        // One 1x1 texture is shared by FadeIn, the opening film, the menu and the second button
        // set.
        var fade = new Texture2D(1, 1) { name = "Fade" };
        var white = Color.white;
        var gold = new Color(1, 0.84f, 0);

        // The camera starts at y 12 over the menu and at z -10, in front of every z used below.
        // The MainCamera tag is how Camera.main, and so Host's show, finds it.
        var camera = Make("Main Camera", 0, 12, null, "MainCamera", -10);
        camera.AddComponent<Camera>();
        var music = camera.AddComponent<AudioSource>();
        music.clip = Clip("MenuMusic");
        // Build leaves the music playing at volume 0, which show prints as "music MenuMusic volume
        // 0 playing".
        music.volume = 0;
        music.Play();
        camera.AddComponent<FadeIn>().fadeTexture = fade;

        // The backgrounds sit on the platforms, behind the menu until a game starts.
        var platforms = Make("Platforms", 0, 12, null, "Platforms");
        string[] layers = { "Bkground", "MidGround", "Foreground2" };
        for (int i = 0; i < 3; i++)
        {
            // Each layer is tagged by its name and placed at z 3, 2 and 1, Bkground farthest. The
            // scroll speeds are 0.05, 0.10 and 0.15, so the nearer layer scrolls faster.
            var layer = Make(layers[i], 0, 0, platforms, layers[i], 3 - i);
            layer.AddComponent<Renderer>();
            layer.AddComponent<BackgroundScroll>().scroll = new Vector2(0.05f * (i + 1), 0);
        }

        var player = Picture("Player", -5, lanes[1], null, "Player");
        var controller = player.AddComponent<PlayerController>();
        // Six run images and six bob offsets, the same count for both.
        var goat = player.AddComponent<Animate>();
        goat.images = Arts("GoatRun", 6);
        goat.playSpeed = 0.08f;
        goat.isGoat = true;
        goat.bobLocations = new[] { 0, 0.05f, 0.1f, 0.05f, 0, -0.05f };
        Picture("Body", 0, 0, player, "BillyBody").AddComponent<SortingOrder>();
        var bow = Picture("Bow", 0.3f, 0, player, "BillyBow").AddComponent<Animate>();
        bow.gameObject.AddComponent<SortingOrder>().sortingLayer = 5;
        bow.images = Arts("Bow", 4);
        bow.isBowStuff = true;
        // The single bullet is a scene object, not a prefab, and it is the only entry in the
        // controller's bullets list at the start; RemoveBullet takes entries out of that list.
        var bullet = Picture("Bullet", -4, lanes[1], null, "Bullet");
        bullet.AddComponent<BulletManager>().bulletSpeed = -6;
        controller.bullets = new List<GameObject> { bullet };

        Spawner("ObjectSpawner", 3, Thing("Rock", "Object"), Thing("Log", "Object"));
        Spawner("PowerupSpawner", 7, Thing("Arrows", "ArrowPowerup"), Thing("Shield", "ShieldPowerup"));

        var guardPrefab = Engine.Prefab(Picture("Guard", 0, 0, null, "Guard"));
        guardPrefab.AddComponent<GuardManager>().guardSpeed = 1;
        var guards = Make("GuardSpawner", 0, 0, null, "GuardSpawner").AddComponent<GuardSpawn>();
        guards.guardPrefab = guardPrefab;
        guards.guardSpawnSpeed = 1.5f;
        guards.lanePositions = lanes;
        guards.laneScales = laneScales;
        guards.guardColours = new[] { white };
        // One guard is copied into the scene while building, at x -10 in the middle lane. The copy
        // keeps guardSpeed 1, because Instantiate copies a script's public fields.
        var guard = (GameObject)Object.Instantiate(guardPrefab, new Vector3(-10, lanes[1], 0), Quaternion.identity);
        guards.spawnedGuards = new List<GameObject> { guard };
        // The shadow sits 0.6 below the middle lane, at y -2.3, and is given that first guard to
        // follow.
        Picture("GuardShadow", 0, lanes[1] - 0.6f).AddComponent<FollowItsEnemy>().whichObject = guard;

        // A wall drifting left, and a score popup that fades.
        var wall = Picture("Wall", 10, 0).AddComponent<Animate>();
        wall.loop = false;
        wall.isWall = true;
        Text("ScorePopup", -5, 0, null, "+1").gameObject.AddComponent<FadeScore>();

        var game = Make("GameManager", 0, 0).AddComponent<GameManager>();
        game.scoreText = Text("Score", 7, 4.3f, null, "0");
        game.giveScoreInterval = 0.5f;

        // The opening cinematic, clicked to skip once it is armed.
        var opening = Picture("Opening", 0, -12);
        // 10 high, the same as the camera's view (orthographicSize 5 each way), centred on the
        // opening at y -12.
        opening.AddComponent<BoxCollider2D>().size = new Vector2(17, 10);
        var film = opening.AddComponent<Animate>();
        film.images = Arts("Opening", 20);
        film.playSpeed = 0.15f;
        film.loop = false;
        film.isAnimationCinematic = true;
        film.musicClips = Clip("GameMusic");
        film.fadeTexture = fade;

        var menu = Make("Menu", 0, 12, null, "Menu");
        var menuSystem = menu.AddComponent<MenuSystem>();
        menu.AddComponent<FirstLoadPlayer>().randomStartNames = new[] { "BILLY", "NANNY", "KIDDO", "GRUFF", "BLEAT" };
        menuSystem.buttonTextures = Arts("Button", 2);
        menuSystem.buttonTextureColours = new[] { new Color(1, 0.6f, 0.6f), new Color(0.6f, 1, 0.6f), new Color(0.6f, 0.6f, 1) };
        menuSystem.buttonTextColours = new[] { white, gold };
        menuSystem.buttonPressSound = Clip("Press");
        string[] labels = { "Play", "Scores", "Settings", "Credits", "Menu", "Retry" };
        menuSystem.buttonObjects = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            // The buttons are not parented. The Menu button sits at x -7, the other five at x -4,
            // all at y 3.3. Host clicks them by names such as PlayButton.
            var button = Button(labels[i] + "Button", i == 4 ? -7 : -4, 3.3f, null, 2.5f, 0.9f);
            Text("Text", 0, 0, button, labels[i].ToUpper());
            menuSystem.buttonObjects.Add(button);
        }
        // Each per-button array below is indexed in the order of labels, so a new button needs an
        // entry in every one. cameraPosition sends Play to the opening at y -12 and Retry to the
        // game at y 0.
        menuSystem.buttonType = new[] { 0, 1, 1, 1, 0, 0 };
        menuSystem.cameraPosition = new[] { new Vector2(0, -12), new Vector2(0, 12), new Vector2(0, 12), new Vector2(0, 12), new Vector2(0, 12), new Vector2(0, 0) };
        var panel = new Vector2(-2.5f, 12);
        // Scores, Settings and Credits each get a panel prefab placed at panel; the other buttons
        // spawn nothing.
        menuSystem.spawnedObject = new[] { null, LeaderboardPrefab(camera), SettingsPrefab(), CreditsPrefab(), null, null };
        menuSystem.spawnedObjectPosition = new[] { Vector2.zero, panel, panel, panel, Vector2.zero, Vector2.zero };
        menuSystem.fadeTexture = fade;
        menuSystem.animationOpening = opening;
        menuSystem.settingsDownTextures = Arts("Toggle", 4);
        menuSystem.musicClips = new[] { Clip("GameMusic"), Clip("OpeningMusic"), Clip("Explosion") };
        menuSystem.randomQuotes = Engine.Prefab(Text("Quote", 0, 0, null, "A GOAT NEVER LOOKS BACK").gameObject);
        // Parked at y -100, which is off screen at every camera height used here, so show leaves
        // the text out until it is moved.
        menuSystem.clickToSkip = Text("ClickToSkip", 0, -100, null, "CLICK TO SKIP");

        var facebook = Make("FacebookButtons", 0, 12).AddComponent<FacebookButtons>();
        facebook.buttonTextures = menuSystem.buttonTextures;
        facebook.buttonTextColours = menuSystem.buttonTextColours;
        facebook.buttonPressSound = menuSystem.buttonPressSound;
        facebook.buttonObjects = new List<GameObject>();
        foreach (var name in new[] { "FacebookPage", "MoreGames" })
        {
            var button = Button(name, 0, 0, null, 1.2f, 1.2f);
            Picture("Text", 0, 0, button);
            facebook.buttonObjects.Add(button);
        }
        facebook.buttonType = new[] { 0, 0 };
        // The first button keeps the camera on the menu at y 12; MoreGames moves it to y 24.
        facebook.cameraPosition = new[] { new Vector2(0, 12), new Vector2(0, 24) };
        facebook.fadeTexture = fade;
        facebook.moreGames = MoreGamesPrefab();
    }

    static GameObject LeaderboardPrefab(GameObject camera)
    {
        // Children built under a prefab are out of the scene too, because a child's InScene
        // follows its parents up to the prefab root.
        var board = Engine.Prefab(Picture("Leaderboard", 0, 0));
        var leaderboard = board.AddComponent<Leaderboard>();
        leaderboard.theCamera = camera;
        leaderboard.upAndDown = new[] { Button("Up", 3.5f, 1.4f, board), Button("Down", 3.5f, -2.6f, board) };
        leaderboard.leaderRank = new GameObject[9];
        leaderboard.leaderName = new GameObject[9];
        leaderboard.leaderScore = new GameObject[9];
        for (int row = 0; row < 9; row++)
        {
            // Row 0 is at y 2.6, level with YouRow and the You button. Rows 1 to 8 step down from
            // 1.8 by 0.55, so row 8 is at 1.8 - 7 × 0.55 = -2.05.
            float y = row == 0 ? 2.6f : 1.8f - (row - 1) * 0.55f;
            leaderboard.leaderRank[row] = Text("Rank" + row, -3.5f, y, board).gameObject;
            leaderboard.leaderName[row] = Text("Name" + row, -2, y, board).gameObject;
            leaderboard.leaderScore[row] = Text("Points" + row, 1.5f, y, board).gameObject;
        }
        leaderboard.leaderFontColours = new[] { new Color(1, 0.84f, 0), new Color(0.75f, 0.75f, 0.75f), new Color(0.8f, 0.5f, 0.2f), Color.white };
        leaderboard.rowYou = Picture("YouRow", 0, 2.6f, board);
        leaderboard.actionText = Text("Action", -1, 0, board);
        leaderboard.playersTexts = new[] { Text("PlayerName", -3.5f, 3.4f, board), Text("PlayerScore", 0.5f, 3.4f, board) };
        leaderboard.hitYou = Button("You", 3.5f, 2.6f, board);
        leaderboard.hitTextures = Arts("Arrow", 2);
        leaderboard.changeName = Button("ChangeName", -2, 3.4f, board, 1.5f, 0.6f);
        leaderboard.scrollOutline = Picture("ScrollOutline", 3.5f, -0.6f, board);
        return board;
    }

    static GameObject SettingsPrefab()
    {
        var settings = Engine.Prefab(Picture("SettingsPanel", 0, 0));
        Button("Music", -1, 0, settings, 1.5f, 1.5f, "Music");
        Button("Sound", 1, 0, settings, 1.5f, 1.5f, "Sound");
        return settings;
    }

    static GameObject CreditsPrefab()
    {
        var credits = Engine.Prefab(Picture("CreditsPanel", 0, 0));
        Text("Credits", 0, 0, credits, "MADE BY THE GOAT TEAM");
        return credits;
    }

    static GameObject MoreGamesPrefab()
    {
        var screen = Engine.Prefab(Make("MoreGamesScreen", 0, 0));
        var more = screen.AddComponent<MoreGamesManager>();
        more.whichGame = 1;
        more.nameColours = new[] { Color.white, new Color(1, 0.84f, 0) };
        more.colourPress = new Color(0.5f, 0.5f, 0.5f);
        // The backdrop is moved to z 2 after Button placed it at 0, which puts it behind the
        // screen's other children as seen from the camera.
        more.background = Button("Background", 0, 0, screen, 17.8f, 10);
        more.background.transform.localPosition = new Vector3(0, 0, 2);
        // Close, the advert and each catalogue row's button share layer 8; the backdrop stays on
        // layer 0.
        more.close = Button("Close", 0, 0, screen, 1, 1, layer: 8);
        more.avertPress = Button("Advert", 0, -4.3f, screen, 8, 1.2f, layer: 8);
        more.logo = Picture("Logo", 0, 0, screen);
        more.moreGamesParent = Make("GameList", 0, 0, screen);
        more.loadingObject = Picture("Loading", 0, 0, screen);
        more.loadingObject.AddComponent<MoreGamesAnimate>().images = Arts("Loading", 8);

        // A separate prefab root for one catalogue row. Name and Players are children of the icon,
        // so their x of 1.5 is measured from the icon's -6.
        var row = Engine.Prefab(Make("GameRow", 0, 0));
        var icon = Picture("Icon", -6, 0, row);
        Text("Name", 1.5f, 0.4f, icon);
        Text("Players", 1.5f, -0.4f, icon);
        Button("Button", 6, 0, row, 2.5f, 1, "MoreGamesButton", 8);
        Text("Cost", 6, 0, row);
        more.gameObjectPrefab = row;
        return screen;
    }
}
