// The host's scenes: the objects that the Unity scenes would hold, each with the fields that its scripts read.
// Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FlyingWormConsole3;

public static class Scenes
{
    /// <summary>
    /// The version Central reports. Host.Start sets it before the main scene is built.
    /// </summary>
    public static string version = "1.0";
    /// <summary>
    /// The level and script text for the next dialogue or comic. Host sets both before LoadScene,
    /// and the builders read them.
    /// </summary>
    public static int level;
    public static string text;

    /// <summary>
    /// Objects made once by Global and kept across scene loads; Host reaches the panels through
    /// these fields.
    /// </summary>
    public static GameObject canvas, popup, login, topUp, leaderBoard, notice;

    /// <summary>
    /// Each builder runs when LoadScene is called with its name.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("main", MainScene);
        Engine.AddScene("dialogue", Dialogue);
        Engine.AddScene("comic", Comic);
    }

    /// <summary>
    /// A parentless object is switched off at once, so it stays inactive until Show. Under Unity's
    /// rules, the Awake of components added to it waits until activation, after their fields are
    /// set here. A child keeps its local transform, and active = false hides it under an active
    /// parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform, false);
        if (!active) go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, GameObject parent, Sprite sprite = null)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// A blank sprite carrying only a name, so the screen print can show which art is in place.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Sprites are numbered from 0: Art("rankBg", 5) gives rankBg0 to rankBg4.
    /// </summary>
    static Sprite[] Art(string name, int count)
    {
        Sprite[] list = new Sprite[count];
        for (int i = 0; i < count; i++) list[i] = Art(name + i);
        return list;
    }

    /// <summary>
    /// Kept roots survive later scene loads, while the other roots are replaced when another scene
    /// loads.
    /// </summary>
    static void Show(GameObject root, bool kept)
    {
        if (kept) Object.DontDestroyOnLoad(root);
        root.SetActive(true);
    }

    /// <summary>The objects that live over every scene.</summary>
    public static void Global()
    {
        GameObject managers = Make("Managers", null);
        // NetworkManager's Awake reads NetworkController.instance and this flag, which is set
        // before Show activates the object. With the flag on, NetworkManager installs the Zenralor
        // managers.
        managers.AddComponent<NetworkController>().useZenralorNetwork = true;
        managers.AddComponent<NetworkManager>();
        managers.AddComponent<FacebookManager>();
        managers.AddComponent<AudioSource>();
        managers.AddComponent<SoundBase>().click = new AudioClip { name = "click" };
        managers.AddComponent<MapCamera>();
        managers.AddComponent<LevelManager>();
        managers.AddComponent<LevelsMap>();
        managers.AddComponent<ZenralorLeaderboardManager>();
        managers.AddComponent<AdMob>().appId = "ca-app-pub-0000000000000000~0000000000";
        managers.AddComponent<ConsoleProRemoteServer>();
        Show(managers, true);

        canvas = Make("CanvasGlobal", null);
        // Of the popup's buttons, only OK starts visible.
        popup = Make("PopUpMessage", canvas, false);
        PopupScript popupScript = popup.AddComponent<PopupScript>();
        popupScript.popUpText = Label("Text", popup);
        popupScript.butOk = Make("ButOK", popup);
        popupScript.butQuit = Make("ButQuit", popup, false);
        popupScript.butCancle = Make("ButCancel", popup, false);

        login = Make("LoginFacebook", canvas, false);
        Label("Text", login, "Log in with Facebook");
        Make("ButLogin", login);
        Label("Text", Make("GemsShop", canvas, false), "Gem shop");
        Make("ButInvite", canvas).AddComponent<FacebookInvite>();

        topUp = Make("TopUp", canvas, false);
        TopUpScript t = topUp.AddComponent<TopUpScript>();
        t.topUp = topUp;
        t.loginFacebook = login;
        t.topUpInputUI = Make("Input", topUp);
        t.operatorNameText = Label("Operator", t.topUpInputUI);
        GameObject operators = Make("Operators", t.topUpInputUI);
        t.toggleGroup = operators.AddComponent<ToggleGroup>();
        // Four operators; Host's "operator N" numbers them 1 to 4 in this order.
        string[] names = { "MPT", "Ooredoo", "Telenor", "MEC" };
        t.toggles = new Toggle[names.Length];
        for (int i = 0; i < names.Length; i++) t.toggles[i] = Make(names[i], operators).AddComponent<Toggle>();
        t.phNumberField = Make("Phone", t.topUpInputUI).AddComponent<InputField>();
        t.topUpCodeField = Make("Code", t.topUpInputUI).AddComponent<InputField>();
        Make("ButSend", t.topUpInputUI);
        Make("ButGemShop", t.topUpInputUI);
        t.resultUI = Make("Result", topUp);
        t.resultText = Label("Text", t.resultUI);
        t.butOK = Make("ButOK", t.resultUI);
        Make("ButClose", topUp);

        leaderBoard = Make("LeaderBoard", canvas, false);
        LeaderBoard board = leaderBoard.AddComponent<LeaderBoard>();
        board.loadingDutation = 10;
        board.spacingValue = 50;
        LeaderBoard.LeaderBoardUI ui = board.leaderBoardUI = new LeaderBoard.LeaderBoardUI();
        // Tab art in this order: level off, level on, score off, score on.
        ui.tabSprites = new[] { Art("levelTabOff"), Art("levelTabOn"), Art("scoreTabOff"), Art("scoreTabOn") };
        ui.levelTabBg = Picture("LevelTab", leaderBoard);
        ui.ScoreTabBg = Picture("ScoreTab", leaderBoard);
        ui.levelRankUI = Make("LevelRank", leaderBoard);
        ui.levelRankRoot = Make("Rows", ui.levelRankUI).transform;
        ui.scoreRankUI = Make("ScoreRank", leaderBoard);
        ui.ScoreRankRoot = Make("Rows", ui.scoreRankUI).transform;
        GameObject profile = Make("Profile", leaderBoard);
        ui.playerProfie = Picture("Picture", profile);
        ui.playerName = Label("Name", profile);
        ui.playerLevel = Label("Level", profile);
        // The loading overlay starts hidden.
        ui.loadingUI = Make("Loading", leaderBoard, false);
        Label("Text", ui.loadingUI, "Loading...");
        board.levelRankPersonInfoPanel = Row("LevelRow");
        board.scoreRankPersonInfoPanel = Row("ScoreRow");

        notice = Make("ButNotice", canvas);
        notice.AddComponent<WebViewScript>();
        Controller controller = notice.AddComponent<Controller>();
        // The notice panel starts hidden under the notice button.
        controller.webView = Make("NoticePanel", notice, false);
        controller.butClose = Make("ButClose", notice);
        Show(canvas, true);
    }

    /// <summary>A leaderboard row prefab.</summary>
    static GameObject Row(string name)
    {
        // The row is made as an inactive root, registered with the engine as a prefab, and then
        // switched on. It gets the personPanel tag and every Person field that Host's Describe
        // prints.
        GameObject row = Make(name, null);
        Engine.MakePrefab(row);
        row.SetActive(true);
        row.tag = "personPanel";
        Person p = row.AddComponent<Person>();
        p.info = new Person.Info();
        p.personalBg = Art("personalBg");
        // Five rank backgrounds, five profile backgrounds and six rank marks, each set numbered
        // from 0.
        p.backgroundImages = new Person.BackgroundImages { rankBgList = Art("rankBg", 5), profileBgList = Art("profileBg", 5), rankLvlMarkList = Art("rankMark", 6) };
        p.personBg = Picture("Bg", row, Art("rowBg"));
        p.img_rankBg = Picture("RankBg", row);
        p.img_profileBg = Picture("ProfileBg", row);
        p.img_profile = Picture("Picture", row);
        p.rankLvlMark = Picture("RankMark", row);
        p.txt_Rank = Label("Rank", row);
        p.txt_Name = Label("Name", row);
        p.txt_CurrentLevel = Label("Level", row);
        p.txt_Score = Label("Score", row);
        p.txt_Star = Label("Stars", row);
        return row;
    }

    /// <summary>
    /// Neither root is kept, so the next LoadScene drops the menu and Central. Central gets the
    /// version set by Host and the menu object.
    /// </summary>
    static void MainScene()
    {
        GameObject menu = Make("Menu", null);
        menu.AddComponent<GUIEvents>().menuButton = Make("ButPlay", menu, false).AddComponent<GAui>();
        Show(menu, false);

        GameObject central = Make("Central", null);
        Central c = central.AddComponent<Central>();
        c.curVersion = version;
        c.menuController = menu;
        c.popupUI = Make("UpdatePopup", central, false);
        c.popUpMessage = Label("Message", c.popupUI);
        c.butOk = Make("ButOK", c.popupUI);
        c.butCancel = Make("ButCancel", c.popupUI);
        c.butForceUpdate = Make("ButForceUpdate", c.popupUI);
        Show(central, false);
    }

    /// <summary>
    /// The arrays have level + 1 entries so that index level exists. For level 3 there are four
    /// backgrounds, four characters and four script slots; only slot 3 holds the text, and the
    /// other slots are null.
    /// </summary>
    static void Dialogue()
    {
        GameObject root = Make("Dialogue", null);
        DialogueManager d = root.AddComponent<DialogueManager>();
        Fade fade = root.AddComponent<Fade>();
        fade.texture2D = new Texture2D(1, 1) { name = "black" };
        fade.fadeSpeed = 1;
        DialogueData data = ScriptableObject.CreateInstance<DialogueData>();
        data.bgImages = Art("background", level + 1);
        data.chars = Art("character", level + 1);
        data.scriptFiles = new TextAsset[level + 1];
        data.scriptFiles[level] = new TextAsset(text);
        d.dialogueData = data;
        d.typeDelay = .1f;
        d.background = Picture("Background", root);
        // Both characters start hidden, and the second one also carries an Image.
        d.mainChar = Make("MainChar", root, false).AddComponent<GAui>();
        GameObject second = Make("SecondChar", root, false);
        second.AddComponent<Image>();
        d.secondChar = second.AddComponent<GAui>();
        d.textBox = Label("Text", root);
        Make("ButSkip", root);
        Show(root, false);
    }

    static void Comic()
    {
        GameObject root = Make("Comic", null);
        ComicScript comic = root.AddComponent<ComicScript>();
        comic.dialougText = new TextAsset(text);
        // Five panels, Comic1 to Comic5, each showing its matching sprite, comic1 to comic5.
        comic.comics = new GameObject[5];
        for (int i = 0; i < comic.comics.Length; i++) comic.comics[i] = Picture("Comic" + (i + 1), root, Art("comic" + (i + 1))).gameObject;
        comic.writer = Label("Text", root);
        Show(root, false);
    }
}
