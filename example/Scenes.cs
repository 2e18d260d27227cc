// The host's part that Unity plays: the game's scenes and prefabs, built in code with only the objects
// and fields the scripts use, and named placeholders for sprites, materials and clips (no art).
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// Set from --speed. While it stays 0, AddSpeed adds nothing.
    /// </summary>
    public static float Speed;
    /// <summary>
    /// Set again each time Lanes builds a game scene, so they point at the lane of the scene built
    /// last. Program.Roll reads them to fake the ball's and pins' contacts.
    /// </summary>
    public static Collider Lane, Ground;
    public static GameObject ReleaseTrigger, CameraTrigger, PinsBox;

    /// <summary>
    /// The order is yellow, green, blue, black, matching the four fields Skin fills. Index 0 is
    /// also the material a fresh ball shows.
    /// </summary>
    static readonly Material[] BallMaterials = { new Material("yellow ball"), new Material("green ball"), new Material("blue ball"), new Material("black ball") };
    /// <summary>
    /// Six sprites named "avatar 1" to "avatar 6". The one at index i belongs to the avatar button
    /// whose ID is i + 1.
    /// </summary>
    static readonly Sprite[] Avatars = Enumerable.Range(1, 6).Select(i => new Sprite("avatar " + i)).ToArray();
    /// <summary>
    /// Built once in Register and shared by every scene that is built later.
    /// </summary>
    static GameObject ball, aiBall, pin, onlinePin, strikeText, spareText, turnText;

    public static void Register()
    {
        // The prefabs have to exist before the scene builders run, because Solo, Online and
        // AgainstAI read these fields.
        ball = Ball("Ball", false);
        aiBall = Ball("AI_Ball", true);
        pin = Make("Pin", null, "Pin");
        pin.AddComponent<Rigidbody>();
        Sound(pin, "pin hit", false);
        // The trigger child's PS points at the PinsSound on the parent pin. That component plays
        // the parent's AudioSource, which Sound added just above.
        Make("PinTrigger", pin.transform).AddComponent<PinTrigger>().PS = pin.AddComponent<PinsSound>();
        onlinePin = Make("Pin_MP", null, "Pin");
        onlinePin.AddComponent<PhotonView>();
        onlinePin.AddComponent<Rigidbody>();
        Sound(onlinePin, "pin hit", false);
        // Same layout as the solo pin, but with a PhotonView and the multiplayer trigger script.
        Make("PinTrigger", onlinePin.transform).AddComponent<PinTrigger_Multiplayer>().PS = onlinePin.AddComponent<PinsSound>();
        turnText = Label("TurnText", null).gameObject;
        // The cheer clip plays on awake, so a copy made by a strike or spare text sounds at once.
        GameObject cheer = Make("Cheer");
        Sound(cheer, "cheer", true);
        strikeText = AnimatedText("StrikeText", "Strike!", cheer);
        spareText = AnimatedText("SpareText", "Spare!", cheer);
        // Ten prefabs are registered. The two online balls appear only here; the online scene's
        // spawner refers to them by the names Ball_P1 and Ball_P2, not by reference.
        foreach (GameObject prefab in new[] { ball, aiBall, pin, onlinePin, cheer, strikeText, spareText, turnText, OnlineBall("Ball_P1", BallScript_Multiplayer.WhoesBall.Player_1), OnlineBall("Ball_P2", BallScript_Multiplayer.WhoesBall.Player_2) })
        {
            Host.Prefab(prefab);
        }
        // Scene indices: 1 menu, 2 solo, 3 online, 4 against the AI.
        Host.Scene(1, Menu);
        Host.Scene(2, Solo);
        Host.Scene(3, Online);
        Host.Scene(4, AgainstAI);
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        // A null parent leaves the object at the root. Objects get the tag "Untagged" unless a tag
        // is given.
        var go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Panel(string name, Transform parent, string title)
    {
        // A panel is a title label built inactive; the game's scripts decide when it shows.
        GameObject panel = Label(name, parent, title).gameObject;
        panel.SetActive(false);
        return panel;
    }

    static AudioSource Sound(GameObject go, string clip, bool playOnAwake)
    {
        var source = go.AddComponent<AudioSource>();
        // A null clip name leaves the source without a clip. Otherwise a named placeholder clip
        // stands in for the sound.
        source.clip = clip == null ? null : new AudioClip(clip);
        source.playOnAwake = playOnAwake;
        return source;
    }

    static void Skin(GameObject go, bool menuBall)
    {
        // The mesh starts out yellow. ApplyBallSkin gets all four materials so it can switch to
        // the selected ball's color.
        go.AddComponent<MeshRenderer>().sharedMaterial = BallMaterials[0];
        var skin = go.AddComponent<ApplyBallSkin>();
        skin.YellowBallMaterial = BallMaterials[0];
        skin.GreenBallMaterial = BallMaterials[1];
        skin.BlueBallMaterial = BallMaterials[2];
        skin.BlackBallMaterial = BallMaterials[3];
        // True only for the display ball Menu builds; the balls thrown in game pass false.
        skin.IsMaenuBall = menuBall;
    }

    static GameObject Ball(string name, bool ai)
    {
        // The "Ball" tag and the collider are what the lane's triggers are shown in Program.Roll.
        GameObject go = Make(name, null, "Ball");
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>();
        Sound(go, "ball rolling", false);
        var script = go.AddComponent<BallScript>();
        // The throw force is 800 along z, toward the pins, which are placed at x 9 to 11.
        script.Force = new Vector3(0, 0, 800);
        script.IsAi = ai;
        go.AddComponent<BallSound>().ReleaseSound = new AudioClip("ball release");
        Skin(go, false);
        Make("BallMesh", go.transform);
        if (ai)
        {
            // The AI controller is added only to the AI ball. NextBall and Roll check for it to
            // tell which ball throws itself.
            go.AddComponent<Ball_AI_Controller>().MoveSpeed = 2;
        }
        return go;
    }

    /// <summary>
    /// Its script is switched on by EnableScripts, on its owner's side only; its collider by Activate.
    /// </summary>
    static GameObject OnlineBall(string name, BallScript_Multiplayer.WhoesBall whoesBall)
    {
        GameObject go = Make(name, null, "Ball");
        go.AddComponent<Rigidbody>();
        // The collider starts off. NextBall only takes an online ball once its collider has been
        // enabled.
        go.AddComponent<SphereCollider>().enabled = false;
        Sound(go, "ball rolling", false);
        go.AddComponent<PhotonView>();
        var script = go.AddComponent<BallScript_Multiplayer>();
        script.Force = new Vector3(0, 0, 800);
        script.whoesBall = whoesBall;
        script.enabled = false;
        go.AddComponent<EnableScripts>().BallController = script;
        go.AddComponent<BallSound>().ReleaseSound = new AudioClip("ball release");
        return go;
    }

    static GameObject AnimatedText(string name, string text, GameObject cheer)
    {
        // The label shows its text from the start, and TextAnimation ends it one second later.
        GameObject go = Label(name, null, text).gameObject;
        go.AddComponent<AnimatingText>().CheerSoundPrefab = cheer;
        go.AddComponent<TextAnimation>();
        return go;
    }

    static void AddSpeed()
    {
        if (Speed > 0)
        {
            // Each scene gets its own TimeScaleTesting object with the chosen speed, because Menu
            // and Lanes both call this.
            Make("TimeScaleTesting").AddComponent<TimeScaleTesting>().GameSpeed = Speed;
        }
    }

    static void Menu()
    {
        Transform canvas = Make("Canvas").transform;
        var ads = Make("Ads").AddComponent<AdsManager>();
        ads.BannerAdUnitId = "banner-ad-unit";
        ads.InterstitialAdUnitId = "interstitial-ad-unit";
        GameObject music = Make("Music");
        // The music source is disabled but plays on awake once enabled. BGM on the same object is
        // left to decide when that happens.
        Sound(music, "menu music", true).enabled = false;
        music.AddComponent<BGM>();

        var menu = Make("MainMenu", canvas).AddComponent<MainMenuManager>();
        menu.SettingsPanel = Panel("SettingsPanel", canvas, "Settings");
        menu.SetPlayerNickNamePanel = Panel("NickNamePanel", canvas, "Enter your nickname");
        menu.PlayerNameField = Make("NickNameField", menu.SetPlayerNickNamePanel.transform).AddComponent<InputField>();
        menu.AudioButtonText = Label("SoundButton", canvas);
        menu.Store_Panel = Panel("StorePanel", canvas, "Store");
        var selected = new Sprite("selected");
        var unselected = new Sprite("select");
        // The store has four balls, Ball_1 to Ball_4, and only ball 1 starts unlocked. Both of
        // each item's buttons are built inactive, and StoreItem is left to show the right one.
        for (int n = 1; n <= 4; n++)
        {
            var item = Make("Store ball " + n, menu.Store_Panel.transform).AddComponent<StoreItem>();
            item.Item_ID = "Ball_" + n;
            item.BallNumber = n;
            item.IsUnlocked = n == 1;
            item.PurchaseButton = Label("Purchase ball " + n, item.transform, "Purchase").gameObject;
            item.PurchaseButton.AddComponent<Button>();
            // The select button carries its own Button and Image, and the two sprites ("selected"
            // and "select") show which ball is chosen.
            item.SelectButton = Make("Select ball " + n, item.transform);
            var select = item.SelectButton.AddComponent<SelectStoreItem>();
            select.ThisButton = item.SelectButton.AddComponent<Button>();
            select.ThisButtonImage = item.SelectButton.AddComponent<Image>();
            select.SelectedSprite = selected;
            select.UnSelectedSprite = unselected;
            item.PurchaseButton.SetActive(false);
            item.SelectButton.SetActive(false);
        }

        GameObject avatar = Make("Avatar", canvas);
        avatar.AddComponent<Image>();
        var avatars = avatar.AddComponent<AvatarManager>();
        avatars.avatars = Avatars;
        avatars.PlayerNameText = Label("PlayerName", canvas);
        avatars.SelectAvatar_Panel = Panel("AvatarPanel", canvas, "Choose your avatar");
        Transform grid = Make("AvatarGrid", avatars.SelectAvatar_Panel.transform).transform;
        for (int i = 0; i < Avatars.Length; i++)
        {
            // Button i + 1 shows sprite i, so picking ID n in Program's avatar action picks
            // "avatar n".
            GameObject button = Make("AvatarButton " + (i + 1), grid);
            button.AddComponent<Image>().sprite = Avatars[i];
            button.AddComponent<Button>();
            button.AddComponent<AvatarButton>().Avater_ID = i + 1;
        }
        Skin(Make("MenuBall"), true);

        GameObject photon = Make("PhotonManager");
        photon.AddComponent<PhotonView>().viewID = 1;
        var manager = photon.AddComponent<PhotonManager>();
        manager.ConnectingPanel = Panel("ConnectingPanel", canvas, "Connecting");
        manager.SearchingGorPlayerPanel = Panel("SearchingPanel", canvas, "Searching for a player");
        manager.PlayersNamesText = Label("PlayersNames", manager.SearchingGorPlayerPanel.transform);
        // Built inactive, so PhotonManager's scripts do not run until the menu activates the
        // object it keeps in PhotonManagerGameObject.
        photon.SetActive(false);
        menu.PhotonManagerGameObject = photon;
        AddSpeed();
    }

    static PlayerScoreTable Table(string name, Transform canvas)
    {
        var table = Make(name, canvas).AddComponent<PlayerScoreTable>();
        table.PlayerNameText = Label(name + " name", table.transform);
        table.GrandTotalScore = Label(name + " total", table.transform);
        // Ten rounds. Each round gets texts for its first two balls and for its total.
        table.Table = new PlayerScoreTable.RoundUI[10];
        for (int r = 0; r < 10; r++)
        {
            string round = name + " R" + (r + 1);
            table.Table[r].Frame_1_Text = Label(round + " ball 1", table.transform);
            table.Table[r].Frame_2_Text = Label(round + " ball 2", table.transform);
            // Only the tenth round can have a third ball. Its text starts as "-", and the other
            // nine rounds leave it null.
            table.Table[r].Frame_3_text = r == 9 ? Label(round + " ball 3", table.transform, "-") : null;
            table.Table[r].RoundTotalText = Label(round + " total", table.transform);
        }
        return table;
    }

    /// <summary>
    /// The lane's physics objects and everything LevelManager shows, shared by the game scenes.
    /// </summary>
    static LevelManager Lanes<TPinsBox>(GameObject manager, Transform canvas, Animator frame) where TPinsBox : Component, new()
    {
        Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
        // Program.Roll reports a collision with Lane, and pin triggers are sent Ground. The tags
        // "Lane" and "Ground" are what the game scripts can tell them apart by.
        Lane = Make("Lane", null, "Lane").AddComponent<Collider>();
        Ground = Make("Ground", null, "Ground").AddComponent<Collider>();
        ReleaseTrigger = Make("ReleaseTrigger");
        ReleaseTrigger.AddComponent<ReleaseTrigger>();
        CameraTrigger = Make("CameraTrigger");
        var camera = CameraTrigger.AddComponent<MoveCameraTrigger>();
        camera.CamPosition_1 = Make("CamPosition_1").transform;
        camera.CamPosition_2 = Make("CamPosition_2").transform;
        // The second camera position is set apart from the first, at (8, 2, 0), while the first
        // stays at the origin.
        camera.CamPosition_2.position = new Vector3(8, 2, 0);
        camera.FrameAnimator = frame;
        PinsBox = Make("PinsBox");
        // The type argument picks the pins box script for the mode: PinsBox for solo,
        // Pins_Box_Multiplayer for online, Pins_Box_AI for play against the AI.
        PinsBox.AddComponent<TPinsBox>();

        // LevelManager goes on the game manager's own object, next to the mode's manager script
        // and a silent AudioSource.
        manager.AddComponent<AudioSource>().playOnAwake = false;
        var level = manager.AddComponent<LevelManager>();
        level.GameOverPanel = Panel("GameOverPanel", canvas, "Game Over");
        level.PlayerScoreText = Label("PlayerScore", level.GameOverPanel.transform);
        level.PausePanel = Panel("PausePanel", canvas, "Paused");
        level.PlayerLeftPanel = Panel("PlayerLeftPanel", canvas, "Player left");
        level.PlayerLeftText = Label("PlayerLeftText", level.PlayerLeftPanel.transform);
        level.YouWinPanel_MP = Panel("YouWinPanel", canvas, "You Win");
        level.ScoreDetails_YouWin_MP = Label("YouWinScores", level.YouWinPanel_MP.transform);
        level.YOuLosePanel_MP = Panel("YouLosePanel", canvas, "You Lose");
        level.ScoreDetails_YouLose_MP = Label("YouLoseScores", level.YOuLosePanel_MP.transform);
        level.DrawPanel_MP = Panel("DrawPanel", canvas, "Draw");
        level.ScoreDetails_DrawPanel = Label("DrawScores", level.DrawPanel_MP.transform);
        AddSpeed();
        return level;
    }

    static Transform PinSpots()
    {
        Transform spots = Make("PinsSpawnPoints").transform;
        for (int i = 0; i < 10; i++)
        {
            // Integer division lays the ten spots out in rows. i = 0 to 3 gives x 9, z 0 to 3; i =
            // 4 to 7 gives x 10; i = 8 and 9 give x 11, z 0 and 1.
            Make("PinSpot " + (i + 1), spots).transform.position = new Vector3(9 + i / 4, 0, i % 4);
        }
        return spots;
    }

    static void Avatar(string name, Transform canvas, bool ai)
    {
        GameObject go = Make(name, canvas);
        go.AddComponent<Image>();
        var avatar = go.AddComponent<GamePlayAvatar_SP>();
        avatar.Avatars = Avatars;
        // IsAI chooses whether this image shows the AI opponent's avatar or the player's.
        avatar.IsAI = ai;
    }

    static void Solo()
    {
        Transform canvas = Make("Canvas").transform;
        GameObject manager = Make("GameManager");
        var game = manager.AddComponent<GameManager>();
        game.RoundResetSound = new AudioClip("pins reset");
        game.ScoreTable = Table("Score", canvas);
        game.BallPrefab = ball;
        game.BallSpawnPoint = Make("BallSpawnPoint").transform;
        game.PinsSpawnParent = PinSpots();
        game.FrameAnimator = Make("Frame").AddComponent<Animator>();
        game.PinPrefab = pin;
        game.StrikeAnimatingText = strikeText;
        game.SpearAnimatingText = spareText;
        game.CanvasTransform = canvas;
        // The lane is built after the GameManager is set up, and the same Frame animator goes to
        // MoveCameraTrigger.
        Lanes<PinsBox>(manager, canvas, game.FrameAnimator);
        Avatar("PlayerAvatar", canvas, false);
    }

    static void Online()
    {
        Transform canvas = Make("Canvas").transform;
        GameObject manager = Make("GameManager");
        // View 2 lets both sides reach this manager's RPCs by a fixed ID, without network
        // instantiation.
        manager.AddComponent<PhotonView>().viewID = 2;
        var game = manager.AddComponent<GameManagerMultiplayer>();
        manager.AddComponent<ScoringSync>();
        game.RoundResetSound = new AudioClip("pins reset");
        game.PingTooHighImage = Make("PingTooHigh", canvas);
        game.PingTooHighImage.AddComponent<Image>().sprite = new Sprite("ping too high");
        game.PlayersTurnText = turnText;
        game.Player_1_ScoreTable = Table("P1", canvas);
        game.Player_2_ScoreTable = Table("P2", canvas);
        game.PinsSpawnParent = PinSpots();
        game.FrameAnimator = Make("Frame").AddComponent<Animator>();
        game.PinPrefab = onlinePin;
        game.StrikeAnimatingText = strikeText;
        game.SpearAnimatingText = spareText;
        game.CanvasTransform = canvas;
        Lanes<Pins_Box_Multiplayer>(manager, canvas, game.FrameAnimator);
        // This has to run after Lanes, because Lanes is what creates PinsBox for this scene.
        game.Pins_Box_Triggers = new[] { PinsBox.GetComponent<Pins_Box_Multiplayer>() };
        var spawner = Make("BallSpawner").AddComponent<MP_BallSpawner>();
        spawner.Player_1_BallTransForm = Make("Player_1_BallSpot").transform;
        spawner.Player_2_BallTransform = Make("Player_2_BallSpot").transform;
        // Online balls are spawned by name through PhotonNetwork.Instantiate, which loads the
        // prefab by that name. These names are the ones Register gave the two online balls.
        spawner.BallPrefabPlayer_1 = "Ball_P1";
        spawner.BallPrefabPlayer_2 = "Ball_P2";
        foreach (bool first in new[] { true, false })
        {
            // Two avatars: the first for player 1, the second for player 2.
            GameObject go = Make(first ? "Player1Avatar" : "Player2Avatar", canvas);
            go.AddComponent<Image>();
            var avatar = go.AddComponent<GamePlayAvatar_MP>();
            avatar.Avatars = Avatars;
            avatar.IsPlayer_1 = first;
        }
    }

    static void AgainstAI()
    {
        Transform canvas = Make("Canvas").transform;
        GameObject manager = Make("AIManager");
        var game = manager.AddComponent<AI_Multiplayer>();
        game.RoundResetSound = new AudioClip("pins reset");
        // Four names that AI_Multiplayer can give its opponent.
        game.OpponentsNames = new[] { "Alex", "Sam", "Robin", "Kim" };
        game.Player_1_ScoreTable = Table("P1", canvas);
        game.AI_ScoreTable = Table("P2", canvas);
        game.BallPrefabPlayer_1 = ball;
        game.BallPrefab_AI = aiBall;
        game.BallSpawnPoint = Make("BallSpawnPoint").transform;
        game.PinsSpawnParent = PinSpots();
        game.FrameAnimator = Make("Frame").AddComponent<Animator>();
        game.PinPrefab = pin;
        game.StrikeAnimatingText = strikeText;
        game.SpearAnimatingText = spareText;
        game.CanvasTransform = canvas;
        for (int i = 0; i < 3; i++)
        {
            // Three points tagged AI_Ball_LerpPos at x −4, y 0.5 and z −1, 0 and 1.
            Make("AI_Ball_LerpPos " + (i + 1), null, "AI_Ball_LerpPos").transform.position = new Vector3(-4, 0.5f, i - 1);
        }
        Lanes<Pins_Box_AI>(manager, canvas, game.FrameAnimator);
        Avatar("PlayerAvatar", canvas, false);
        Avatar("OpponentAvatar", canvas, true);
    }
}

/// <summary>
/// The strike and spare texts' animation: its closing event ends the text about a second after it
/// appears.
/// </summary>
class TextAnimation : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(End());
    }

    IEnumerator End()
    {
        // The wait counts from Start, so the text lasts about one second from its first frame.
        yield return new WaitForSeconds(1);
        gameObject.SendMessage("DestroyAnimatingText");
    }
}
