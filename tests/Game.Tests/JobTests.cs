/*
 * Runs the game's main jobs end to end against the host. Each test changes state through managers,
 * UI handlers or Host.Command, and calls Host.Run after asynchronous steps. It then checks UI
 * flags, stored preferences or values read back through Get. Players exist only once Login has
 * made them, so later logins in the same test can rank against earlier ones or befriend them.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using FlyingWormConsole3;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, each run from the host as the game joins it.
/// </summary>
public class JobTests : HostTest
{
    [Fact]
    public void VersionCheckShowsTheOptionalUpdateAndStoresTheEndpoints()
    {
        // With the default version "1.0", start-up shows the update popup with OK and Cancel but
        // without the forced-update button, and the login endpoint is already stored.
        Central central = Central.instance;
        Assert.True(central.popupUI.activeSelf);
        Assert.True(central.butOk.activeSelf && central.butCancel.activeSelf);
        Assert.False(central.butForceUpdate.activeSelf);
        Assert.EndsWith("/user_login", PlayerPrefs.GetString("USER_LOGIN"));
        Assert.True(central.menuController.GetComponent<GUIEvents>().menuButton.gameObject.activeSelf);

        // After Cancel hides the popup, a fresh CallApi followed by Host.Run shows it again, so
        // the version check repeats on each call.
        central.OnUpdate();
        Assert.Equal("https://games.example/download", Application.lastOpenedURL);
        central.OnClickCancel();
        Assert.False(central.popupUI.activeSelf);
        central.CallApi();
        Host.Run();
        Assert.True(central.popupUI.activeSelf);
    }

    [Fact]
    public void FacebookLoginMakesThePlayerAndFindsThemAgain()
    {
        Login("100", "Alice");
        Assert.True(NetworkManager.THIS.IsLoggedIn);
        Assert.False(Scenes.popup.activeSelf);
        // bgid is the game's own id, kept apart from the Facebook id "100"; UserID returns the
        // same value.
        string bgid = NetworkManager.THIS.bgid;
        Assert.Equal(bgid, NetworkManager.UserID);
        Assert.Equal("100", NetworkManager.THIS.fbid);

        // Alice logs in again after Bob and must get back the bgid from her first login, so an
        // existing player is found by Facebook id rather than made anew.
        Login("200", "Bob");
        Login("100", "Alice");
        Assert.Equal(bgid, NetworkManager.THIS.bgid);
    }

    [Fact]
    public void GemsAreSetReadAndChanged()
    {
        Login("100", "Alice");
        ICurrencyManager gems = NetworkManager.currencyManager;
        gems.SetBalance(40);
        Host.Run();
        Assert.Contains("Set Gem Successful.", log.ToString());
        Assert.Equal(40, Get<int>(gems.GetBalance));
        // The changes count from the local InitScript.Gems: 40 + 5 gives 45, and the expected 30
        // after DecBalance(10) is 40 − 10, not 45 − 10.
        InitScript.Gems = 40;
        gems.IncBalance(5);
        Host.Run();
        Assert.Equal(45, Get<int>(gems.GetBalance));
        gems.DecBalance(10);
        Host.Run();
        Assert.Equal(30, Get<int>(gems.GetBalance));
        Assert.False(Scenes.popup.activeSelf);
    }

    [Fact]
    public void BoostersAreReadBackAsSet()
    {
        Login("100", "Alice");
        // Boost_0 to Boost_7 get i × 3 + 1, that is 1, 4, 7 and so on up to 22. GetBoosterData
        // returns ints, so they are turned back into strings for the comparison.
        Dictionary<string, string> set = Enumerable.Range(0, 8).ToDictionary(i => "Boost_" + i, i => (i * 3 + 1).ToString());
        NetworkManager.dataManager.SetBoosterData(set);
        Host.Run();
        Dictionary<string, int> got = Get<Dictionary<string, int>>(NetworkManager.dataManager.GetBoosterData);
        Assert.Equal(set, got.ToDictionary(p => p.Key, p => p.Value.ToString()));
    }

    [Fact]
    public void LevelIsKeptLocallyAndReadFromTheStars()
    {
        Login("100", "Alice");
        NetworkManager.dataManager.SetPlayerLevel(7);
        // The level is read back at once, with no Host.Run, so it comes from local state.
        Assert.Equal(7, LevelsMap._instance.GetLastestReachedLevel());
        // Levels 1 to 3 get 3, 0 and 1 stars, and the level read from the stars is expected to be
        // 2.
        Progress(1, 100, 3);
        Progress(2, 100, 0);
        Progress(3, 100, 1);
        Assert.Equal(2, Get<int>(NetworkManager.dataManager.GetPlayerLevel));
    }

    [Fact]
    public void ScoresAndStarsAreSavedAndReadBack()
    {
        Login("100", "Alice");
        // GetStars returns one entry per level that has stars, keyed StarsLevel_ followed by the
        // level number, and the score is kept in the Score1 preference.
        Progress(1, 500, 3);
        Dictionary<string, int> stars = Get<Dictionary<string, int>>(NetworkManager.dataManager.GetStars);
        Assert.Equal(new Dictionary<string, int> { { "StarsLevel_1", 3 } }, stars);
        Assert.Equal(500, PlayerPrefs.GetInt("Score1"));

        // These stars and scores are written straight to preferences. SetTotalStars, run with the
        // level set to 2, must carry level 2's two stars to the server.
        PlayerPrefs.SetInt("Level.001.StarsCount", 3);
        PlayerPrefs.SetInt("Level.002.StarsCount", 2);
        PlayerPrefs.SetInt("Score2", 250);
        NetworkManager.dataManager.SetPlayerLevel(2);
        NetworkManager.dataManager.SetTotalStars();
        Host.Run();
        Assert.Equal(2, Get<Dictionary<string, int>>(NetworkManager.dataManager.GetStars)["StarsLevel_2"]);
    }

    [Fact]
    public void FriendsAreFoundPlacedAndRankedOnALevel()
    {
        Login("100", "Alice");
        Progress(4, 800, 2);
        string alice = NetworkManager.THIS.bgid;
        Login("300", "Carol");
        string carol = NetworkManager.THIS.bgid;
        // Bob lists three friend ids, but 999 never logged in, so GetFriends maps only 100 and 300
        // to their bgids. On the map Alice sits on level 4, where she saved progress, and Carol
        // sits on 0.
        Login("200", "Bob", "100", "300", "999");
        Progress(4, 600, 1);
        IFriendsManager friends = NetworkManager.friendsManager;

        Assert.Equal(new Dictionary<string, string> { { "100", alice }, { "300", carol } }, Get<Dictionary<string, string>>(friends.GetFriends));
        Assert.Equal(new Dictionary<string, int> { { alice, 4 }, { carol, 0 } }, Get<Dictionary<string, int>>(friends.PlaceFriendsPositionsOnMap));
        // On level 4, Alice's 800 ranks above Bob's 600 at positions 0 and 1, and Bob's own 600
        // becomes the current record.
        List<LeadboardPlayerData> board = Get<List<LeadboardPlayerData>>(c => friends.GetLeadboardOnLevel(4, c));
        Assert.Equal(new[] { "Alice", "Bob" }, board.Select(p => p.Name));
        Assert.Equal(new[] { 0, 1 }, board.Select(p => p.position));
        Assert.Equal(600, NetworkDataManager.LevelScoreCurrentRecord);
    }

    [Fact]
    public void LeaderboardPanelShowsBothTabsAndTheOwnProfile()
    {
        Login("100", "Alice");
        Progress(1, 100, 1);
        // Bob scores 900 + 50 = 950 with 3 + 1 = 4 stars over two levels, while Alice has 100 and
        // 1 star on one level. This gives the level rows "1 Bob 2" and "2 Alice 1" and the score
        // rows "1 950 4" and "2 100 1".
        Login("200", "Bob");
        Progress(1, 900, 3);
        Progress(2, 50, 1);
        Scenes.leaderBoard.SetActive(true);
        Host.Run();
        LeaderBoard.LeaderBoardUI ui = Scenes.leaderBoard.GetComponent<LeaderBoard>().leaderBoardUI;

        Assert.False(ui.loadingUI.activeSelf);
        Assert.True(ui.levelRankUI.activeSelf);
        Person[] levels = Rows(ui.levelRankRoot);
        Assert.Equal(new[] { "1 Bob 2", "2 Alice 1" }, levels.Select(p => p.txt_Rank.text + " " + p.txt_Name.text + " " + p.txt_CurrentLevel.text));
        // Each rank moves its row down by 50, so rank 1 sits at −50 and rank 2 at −100.
        Assert.Equal(new[] { -50f, -100f }, levels.Select(p => p.transform.localPosition.y));
        // The own profile shows the last player who logged in, Bob.
        Assert.Equal("Bob", ui.playerName.text);
        Assert.Equal("2", ui.playerLevel.text);
        Assert.NotNull(ui.playerProfie.sprite);

        Scenes.leaderBoard.GetComponent<LeaderBoard>().SwithToScoreUITab();
        Assert.True(ui.scoreRankUI.activeSelf);
        Assert.Equal(new[] { "1 950 4", "2 100 1" }, Rows(ui.ScoreRankRoot).Select(p => p.txt_Rank.text + " " + p.txt_Score.text + " " + p.txt_Star.text));
    }

    [Fact]
    public void TopUpFormSendsTheCodeAndShowsTheServersAnswer()
    {
        Login("100", "Alice");
        // The 16-digit code is registered to add 50 gems, and the operator, phone and code fields
        // are filled in before the send.
        Host.server.RegisterTopUpCode("1234567890123456", 50);
        Scenes.topUp.SetActive(true);
        TopUpScript topUp = Scenes.topUp.GetComponent<TopUpScript>();
        Assert.True(topUp.topUpInputUI.activeSelf);
        Assert.False(topUp.toggleGroup.allowSwitchOff);
        topUp.OnChangeOperator(3);
        topUp.phNumberField.text = "091234567";
        topUp.topUpCodeField.text = "1234567890123456";
        topUp.OnTopUp();
        Host.Run();

        Assert.True(topUp.resultUI.activeSelf && topUp.butOK.activeSelf);
        Assert.Equal("Top-up done: 50 gems added.", topUp.resultText.text);
        Assert.Equal(50, Get<int>(NetworkManager.currencyManager.GetBalance));

        // With the server gone, the same send still ends on the result view with OK and a
        // non-empty message.
        Host.server.Dispose();
        topUp.OnTopUp();
        Host.Run();
        Assert.True(topUp.butOK.activeSelf);
        Assert.NotEmpty(topUp.resultText.text);
    }

    [Fact]
    public void NoticeOpensTheWebViewOnTheNoticeListAndCloses()
    {
        Controller controller = Scenes.notice.GetComponent<Controller>();
        Scenes.notice.GetComponent<WebViewScript>().OnNoti();
        controller.OnClickNoti();
        PopupWebView view = GameObject.Find("WebViewObject").GetComponent<PopupWebView>();
        // The web view loads the notice list taken from the central config and is 40 pixels
        // narrower than the screen.
        Assert.Equal(Central.instance.notice_lists, view.url);
        Assert.Equal(Screen.width - 40, view.width);
        Assert.True(controller.webView.activeSelf && controller.butClose.activeSelf && MapCamera.instance.isUiShow);

        // Closing removes the WebViewObject entirely and hides both the view and its close button.
        controller.OnClickClose();
        Host.Run();
        Assert.Null(GameObject.Find("WebViewObject"));
        Assert.False(controller.webView.activeSelf || controller.butClose.activeSelf);
    }

    [Fact]
    public void PopupOkHidesItAndQuitQuits()
    {
        Scenes.popup.SetActive(true);
        Popup.OnClickOK();
        Assert.False(Scenes.popup.activeSelf);
        Popup.OnClickQuit();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void InviteSendsAnAppRequestOrShowsTheLoginPanel()
    {
        // Without a login, Invite opens the login panel instead of sending; once logged in, it
        // adds exactly one app request.
        FacebookInvite invite = Scenes.canvas.transform.Find("ButInvite").GetComponent<FacebookInvite>();
        invite.Invite();
        Assert.True(Scenes.login.activeSelf);
        int sent = FB.appRequests.Count;
        Login("100", "Alice");
        invite.Invite();
        Assert.Equal(sent + 1, FB.appRequests.Count);
    }

    [Fact]
    public void DialogueTypesAlternatingSpeakersThenFadesToTheGame()
    {
        // The file's first line, 2, makes the second character speak first, and "dialogue 1" sets
        // ComicMap2 to 1. Each click shows the next line with the other speaker, and a click after
        // the last line loads the game scene.
        Host.Command("dialogue 1 " + Write("2\nHi\nHello"));
        DialogueManager dialogue = GameObject.Find("Dialogue").GetComponent<DialogueManager>();
        Assert.Equal(1, PlayerPrefs.GetInt("ComicMap2"));
        Assert.Equal("Hi", dialogue.textBox.text);
        Assert.True(dialogue.secondChar.gameObject.activeSelf);
        Assert.False(dialogue.mainChar.gameObject.activeSelf);

        Host.Command("click");
        Assert.Equal("Hello", dialogue.textBox.text);
        Assert.True(dialogue.mainChar.gameObject.activeSelf);
        Assert.False(dialogue.secondChar.gameObject.activeSelf);

        Host.Command("click");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ComicShowsTheLevelsPanelAndAdvancesItsText()
    {
        // "comic 1" shows only the panel at index 1 of the five. Clicks advance the text, and a
        // click on the last line leaves the text as it is.
        Host.Command("comic 1 " + Write("one\ntwo"));
        ComicScript comic = GameObject.Find("Comic").GetComponent<ComicScript>();
        Assert.Equal(new[] { false, true, false, false, false }, comic.comics.Select(c => c.activeSelf));
        Assert.Equal("one", comic.writer.text);
        Host.Command("click");
        Assert.Equal("two", comic.writer.text);
        Host.Command("click");
        Assert.Equal("two", comic.writer.text);
    }

    [Fact]
    public void AdsStartWithTheAppId()
    {
        // Initialize(null) clears the app id first, so the id checked after the second Host.Start
        // comes from that start and must match the AdMob component.
        MobileAds.Initialize(null);
        Host.Start("1.0");
        Assert.Equal(GameObject.Find("Managers").GetComponent<AdMob>().appId, MobileAds.appId);
        Assert.NotNull(RewardBasedVideoAd.Instance);
    }

    [Fact]
    public void ConsoleHelpersLogWithTheirCommands()
    {
        // Each helper logs its message and then a CPAPI line that names the command and the
        // value's name.
        Assert.Contains("Console Pro Remote Server is disabled", log.ToString());
        ConsoleProDebug.Watch("gems", "12");
        ConsoleProDebug.LogToFilter("hello", "Net");
        Assert.Contains("gems : 12\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"gems\"}", log.ToString());
        Assert.Contains("hello\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"Net\"}", log.ToString());
    }
}
