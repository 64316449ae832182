// The host: does the Unity player's part. It starts the game server stand-in, builds the scenes, runs frames,
// turns each line of standard input into a click, a key or a button, and prints what the player sees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static GameServer.Server server;
    public const string Usage = "usage: update | cancel | recheck | login FBID NAME GENDER [FRIEND_FBID,...] | invite | gems get|set N|inc N|dec N"
        + " | boosters get | boosters set N0..N7 | level set N | level get | score set LEVEL SCORE | stars set LEVEL STARS | stars get"
        + " | stars upload | saved LEVEL STARS SCORE | friends | friends map | friends level N | leaderboard [score|level] | topup"
        + " | operator N | phone TEXT | code TEXT | send | gemshop | close | notice | quit | ok | yes | key escape|space | click | skip"
        + " | dialogue LEVEL FILE | comic LEVEL FILE | watch NAME VALUE | filter TEXT NAME";

    public static void Main(string[] args)
    {
        // Without an argument, the game reports version 1.0 in its version check.
        Start(args.Length > 0 ? args[0] : "1.0");
        Console.WriteLine(Screen());
        string line;
        // Reading stops at end of input or once the game has asked to quit, so a confirmed quit
        // ends the host right after that command's screen is printed.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped with no echo and no screen.
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            // The screen is printed again only after an understood command; a failed one has
            // already printed the usage text or an error.
            if (Command(line)) Console.WriteLine(Screen());
        }
        server.Dispose();
    }

    /// <summary>Starts the server stand-in, builds the global objects, loads "main" and waits for the version check.</summary>
    public static void Start(string version)
    {
        // Clearing the engine and the Facebook account first means a restart begins with no
        // objects, scenes or login left from an earlier Start.
        Engine.Clear();
        FB.account = null;
        server?.Dispose();
        server = new GameServer.Server();
        // WWW requests go to the new server's loopback address, so this must be set before the
        // main scene starts its version check.
        WWW.baseAddress = server.BaseAddress;
        Scenes.version = version;
        // Register supplies the builders that LoadScene finds by name. Global makes the kept
        // managers and canvas before the main scene's scripts look for them.
        Scenes.Register();
        Scenes.Global();
        SceneManager.LoadScene("main");
        // Running frames here lets the version check's request and callbacks finish before Main
        // prints the first screen.
        Run();
    }

    /// <summary>Runs frames until the coroutines and requests started are done.</summary>
    public static void Run()
    {
        // At least 30 frames run, then more while the engine reports pending work, up to a hard
        // cap of 100000. For example, work that ends at frame 12 still gets 30 frames, and work
        // that never ends stops at the cap. A quit request stops the loop at once.
        for (int frame = 0; (frame < 30 || Engine.busy) && frame < 100000 && !Application.quitRequested; frame++) Engine.Frame();
    }

    static void Print(string text) { Console.WriteLine("  " + text); }

    /// <summary>Carries out one command; false when it was not understood.</summary>
    public static bool Command(string line)
    {
        // Repeated spaces yield no empty words, so "gems  set 5" is read like "gems set 5".
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return false;
        // For these verbs the second word is part of the command name. The switch key is that name
        // plus the word count: "gems set 5" becomes "gems set/3", "login 42 Ann f" becomes
        // "login/4", and a lone "friends" stays "friends/1".
        bool two = w.Length > 1 && new[] { "gems", "boosters", "level", "score", "stars", "friends", "leaderboard", "key" }.Contains(w[0]);
        string all = (two ? w[0] + " " + w[1] : w[0]) + "/" + w.Length;
        // These are fetched for every command, before the switch, whether or not the command uses
        // them.
        TopUpScript topUp = Scenes.topUp.GetComponent<TopUpScript>();
        PopupScript popup = Scenes.popup.GetComponent<PopupScript>();
        IDataManager data = NetworkManager.dataManager;
        try
        {
            switch (all)
            {
                case "update/1": Central.instance.OnUpdate(); break;
                case "cancel/1": Central.instance.OnClickCancel(); break;
                case "recheck/1": Central.instance.CallApi(); break;
                case "login/4":
                case "login/5":
                    FB.account = new FacebookAccount { accessToken = "token-" + w[1], userId = w[1], name = w[2], gender = w[3] };
                    if (w.Length == 5) FB.account.friendIds.AddRange(w[4].Split(','));
                    FacebookManager.THIS.CallFBLogin();
                    break;
                case "invite/1":
                    // Comparing the counts before and after means a request is printed only if
                    // Invite actually sent one.
                    int sent = FB.appRequests.Count;
                    Scenes.canvas.transform.Find("ButInvite").GetComponent<FacebookInvite>().Invite();
                    if (FB.appRequests.Count > sent) Print("app request sent: " + FB.appRequests.Last());
                    break;
                case "gems get/2":
                    // The callback also copies the balance into InitScript.Gems, where the game
                    // keeps the local balance.
                    NetworkManager.currencyManager.GetBalance(gems => { InitScript.Gems = gems; Print("gems: " + gems); });
                    break;
                case "gems set/3": NetworkManager.currencyManager.SetBalance(int.Parse(w[2])); break;
                case "gems inc/3": NetworkManager.currencyManager.IncBalance(int.Parse(w[2])); break;
                case "gems dec/3": NetworkManager.currencyManager.DecBalance(int.Parse(w[2])); break;
                case "boosters get/2": data.GetBoosterData(d => Print("boosters: " + Join(d))); break;
                case "boosters set/10":
                    Dictionary<string, string> boosters = new Dictionary<string, string>();
                    // Words 2 to 9 become Boost_0 to Boost_7, stored as strings.
                    for (int i = 0; i < 8; i++) boosters["Boost_" + i] = w[i + 2];
                    data.SetBoosterData(boosters);
                    break;
                case "level set/3": data.SetPlayerLevel(int.Parse(w[2])); break;
                case "level get/2": data.GetPlayerLevel(level => Print("level: " + level)); break;
                case "score set/4": data.SetPlayerScore(int.Parse(w[2]), int.Parse(w[3])); break;
                // SetStars takes the star count first and the level second, while the command
                // gives LEVEL then STARS, hence the swapped indices.
                case "stars set/4": data.SetStars(int.Parse(w[3]), int.Parse(w[2])); break;
                case "stars get/2":
                    data.GetStars(d =>
                    {
                        Print("stars: " + Join(d));
                        // If d has 3 entries, this prints Score1, Score2 and Score3 from
                        // PlayerPrefs; a key that was never set reads as 0.
                        Print("saved scores: " + string.Join(", ", Enumerable.Range(1, d.Count).Select(i => "Score" + i + "=" + PlayerPrefs.GetInt("Score" + i))));
                    });
                    break;
                case "stars upload/2": data.SetTotalStars(); break;
                case "saved/4":
                    // These write the local saves. For "saved 7 3 900" the keys are
                    // Level.007.StarsCount = 3 and Score7 = 900.
                    PlayerPrefs.SetInt(string.Format("Level.{0:000}.StarsCount", int.Parse(w[1])), int.Parse(w[2]));
                    PlayerPrefs.SetInt("Score" + w[1], int.Parse(w[3]));
                    break;
                case "friends/1": NetworkManager.friendsManager.GetFriends(d => Print("friends (fbid=bgid): " + Join(d))); break;
                case "friends map/2": NetworkManager.friendsManager.PlaceFriendsPositionsOnMap(d => Print("friends on the map (bgid=level): " + Join(d))); break;
                case "friends level/3":
                    NetworkManager.friendsManager.GetLeadboardOnLevel(int.Parse(w[2]), list =>
                    {
                        // This value is read when the callback runs, not when the command is
                        // given.
                        Print("own score on level " + w[2] + ": " + NetworkDataManager.LevelScoreCurrentRecord);
                        // Positions are zero-based, so the first entry prints as #1.
                        foreach (LeadboardPlayerData p in list) Print("#" + (p.position + 1) + " " + p.Name + " (" + p.userID + ") " + p.score);
                    });
                    break;
                // Switching the panel off and then on makes its OnEnable run again, even when it
                // is already open.
                case "leaderboard/1": Reopen(Scenes.leaderBoard); break;
                case "leaderboard score/2": Scenes.leaderBoard.GetComponent<LeaderBoard>().SwithToScoreUITab(); break;
                case "leaderboard level/2": Scenes.leaderBoard.GetComponent<LeaderBoard>().SwithToLevelUITab(); break;
                case "topup/1": Reopen(Scenes.topUp); break;
                case "operator/2":
                    // Operators are numbered from 1 in the command and from 0 in the toggle array.
                    // A number outside 1 to 4 throws IndexOutOfRangeException, which is caught
                    // below.
                    topUp.toggles[int.Parse(w[1]) - 1].isOn = true;
                    topUp.OnChangeOperator(int.Parse(w[1]));
                    break;
                case "phone/2": topUp.phNumberField.text = w[1]; break;
                case "code/2": topUp.topUpCodeField.text = w[1]; break;
                case "send/1": topUp.OnTopUp(); break;
                case "gemshop/1": topUp.OnShowGemShop(); break;
                case "close/1":
                    // Only the first open panel is closed, checking top-up, then the leaderboard,
                    // and otherwise the notice.
                    if (Scenes.topUp.activeInHierarchy) topUp.OnClose();
                    else if (Scenes.leaderBoard.activeInHierarchy) Scenes.leaderBoard.SetActive(false);
                    else Scenes.notice.GetComponent<Controller>().OnClickClose();
                    break;
                case "notice/1":
                    Scenes.notice.GetComponent<WebViewScript>().OnNoti();
                    Scenes.notice.GetComponent<Controller>().OnClickNoti();
                    break;
                case "quit/1":
                    Scenes.popup.SetActive(true);
                    popup.OnQuit();
                    break;
                case "ok/1": popup.OnClickOK(); break;
                case "yes/1": popup.OnClickQuit(); break;
                case "key escape/2": Engine.Press(KeyCode.Escape); break;
                case "key space/2": Engine.Press(KeyCode.Space); break;
                case "click/1": Engine.Click(0); break;
                case "skip/1": GameObject.Find("Dialogue").GetComponent<DialogueManager>().OnSkip(); break;
                case "dialogue/3":
                case "comic/3":
                    // Parsing as uint rejects a negative level with the usage text. The scene
                    // builders size their arrays from this value.
                    Scenes.level = (int)uint.Parse(w[1]);
                    // The level and the text must be set before LoadScene, because the Dialogue
                    // and Comic builders read them. A missing file raises an IOException, which is
                    // handled below.
                    Scenes.text = File.ReadAllText(w[2]);
                    // The level is also saved under CUR_LEVEL for a comic and under DialogueLevel
                    // for a dialogue.
                    PlayerPrefs.SetInt(w[0] == "comic" ? "CUR_LEVEL" : "DialogueLevel", Scenes.level);
                    SceneManager.LoadScene(w[0]);
                    break;
                case "watch/3": ConsoleProDebug.Watch(w[1], w[2]); break;
                case "filter/3": ConsoleProDebug.LogToFilter(w[1], w[2]); break;
                default:
                    Console.WriteLine(Usage);
                    return false;
            }
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
        {
            // Bad or too-large numbers and an operator number with no toggle print the usage text
            // and report the command as not understood.
            Console.WriteLine(Usage);
            return false;
        }
        catch (IOException e)
        {
            // File errors from dialogue or comic print only their message.
            Console.WriteLine(e.Message);
            return false;
        }
        // Frames run after every understood command, so the requests and callbacks it started
        // finish before the screen is printed.
        Run();
        return true;
    }

    static void Reopen(GameObject panel)
    {
        panel.SetActive(false);
        panel.SetActive(true);
    }

    /// <summary>
    /// Formats entries as "k=v, k=v" in the dictionary's enumeration order.
    /// </summary>
    static string Join<T>(Dictionary<string, T> d) { return string.Join(", ", d.Select(p => p.Key + "=" + p.Value)); }

    /// <summary>What the player sees: the scene, the login, and every open panel with its texts and rows.</summary>
    public static string Screen()
    {
        // The first line gives the active scene, then the login, the last opened URL and a quit
        // note when each applies.
        StringBuilder s = new StringBuilder("[scene " + SceneManager.GetActiveScene().name + "]");
        if (NetworkManager.THIS.IsLoggedIn) s.Append(" logged in as " + NetworkManager.THIS.fbName + " (bgid " + NetworkManager.THIS.bgid + ")");
        if (Application.lastOpenedURL != null) s.Append(" browser: " + Application.lastOpenedURL);
        if (Application.quitRequested) s.Append(" the game quit");
        s.AppendLine();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            // Empty active roots are left out unless they carry a web view, which has no children
            // but still has a URL to show.
            if (root.activeInHierarchy && (root.transform.childCount > 0 || root.GetComponent<PopupWebView>() != null)) Describe(root, 1, s);
        }
        return s.ToString().TrimEnd();
    }

    static void Describe(GameObject go, int depth, StringBuilder s)
    {
        // Each depth level indents by two more spaces.
        s.Append(new string(' ', depth * 2) + go.name);
        Person person = go.GetComponent<Person>();
        if (person != null)
        {
            // A row with empty score text is a level row and shows the level; any other row shows
            // score and stars. The row prints on one line, and its children are not listed.
            string values = person.txt_Score.text == "" ? " level " + person.txt_CurrentLevel.text : " score " + person.txt_Score.text + " stars " + person.txt_Star.text;
            // Place is the negated local y, so a row at y = -100 prints place 100.
            s.AppendLine(": #" + person.txt_Rank.text + " " + person.txt_Name.text + values + " [" + person.rankLvlMark.sprite?.name + ", " + person.personBg.sprite?.name + "] place " + -go.transform.localPosition.y);
            return;
        }
        if (go.GetComponent<Text>() != null) s.Append(": " + go.GetComponent<Text>().text);
        if (go.GetComponent<InputField>() != null) s.Append(": [" + go.GetComponent<InputField>().text + "]");
        if (go.GetComponent<Toggle>() != null) s.Append(go.GetComponent<Toggle>().isOn ? " (on)" : " (off)");
        Image image = go.GetComponent<Image>();
        // A sprite with no name prints as picture.
        if (image != null && image.sprite != null) s.Append(" [" + (image.sprite.name ?? "picture") + "]");
        PopupWebView web = go.GetComponent<PopupWebView>();
        if (web != null) s.Append(": " + web.url + " (" + web.width + "x" + web.height + ")");
        // The fade shows the alpha of GUI.lastColor with two decimals.
        if (go.GetComponent<Fade>() != null) s.Append(" (fade " + GUI.lastColor.a.ToString("0.00") + ")");
        s.AppendLine();
        foreach (Transform child in go.transform)
        {
            // Inactive children are skipped together with all their descendants.
            if (child.gameObject.activeSelf) Describe(child.gameObject, depth + 1, s);
        }
    }
}
