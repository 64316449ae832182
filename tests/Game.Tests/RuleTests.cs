/*
 * Checks the branches and error paths behind the jobs: version outcomes, failed server calls,
 * logged-out calls, login failures, local values against server values, input checks, and UI
 * details such as row positions, rank marks, popups and typing. Many tests dispose Host.server
 * partway through so that the requests after it fail. Some drive the game through Host.Command
 * strings or direct Engine clicks and frames. Preferences such as GET_BOOSTER_AND_GEM and the
 * Level.NNN.StarsCount keys are set by hand to force a case.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using RalleZa.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : HostTest
{
    [Theory]
    [InlineData("0.9", true, false, true)]
    [InlineData("1.1", false, false, false)]
    public void CentralShowsAForcedUpdateOrNone(string version, bool popup, bool okAndCancel, bool force)
    {
        // Host.Start runs again on top of the constructor's "1.0" start. With 0.9 the popup offers
        // only the forced update; with 1.1 no popup shows and the button checks are skipped.
        Host.Start(version);
        Central central = Central.instance;
        Assert.Equal(popup, central.popupUI.activeSelf);
        if (!popup) return;
        Assert.Equal(okAndCancel, central.butOk.activeSelf || central.butCancel.activeSelf);
        Assert.Equal(force, central.butForceUpdate.activeSelf);
    }

    [Fact]
    public void CentralStoresTheEndpointsOnlyWhenTheRequestSucceeded()
    {
        // With the server disposed, the config request fails, and the value set beforehand must
        // survive, so the failed request does not overwrite the stored endpoint.
        Host.server.Dispose();
        PlayerPrefs.SetString("USER_LOGIN", "kept");
        Central.instance.CallApi();
        Host.Run();
        Assert.Equal("kept", PlayerPrefs.GetString("USER_LOGIN"));
    }

    [Fact]
    public void AnEmptyLinkFetchesTheCentralConfigFirst()
    {
        Login("100", "Alice");
        NetworkManager.currencyManager.SetBalance(12);
        Host.Run();
        // Emptying the booster-and-gem link makes the next call fetch the central config first:
        // the read still returns 12, and the link is stored again.
        PlayerPrefs.SetString("GET_BOOSTER_AND_GEM", "");
        Assert.Equal(12, Get<int>(NetworkManager.currencyManager.GetBalance));
        Assert.EndsWith("/get_booster_and_gem", PlayerPrefs.GetString("GET_BOOSTER_AND_GEM"));
    }

    [Fact]
    public void AnHttpErrorReachesOnlyTheErrorCallback()
    {
        Login("100", "Alice");
        PlayerPrefs.SetString("GET_BOOSTER_AND_GEM", "https://games.example/api/user/missing");
        bool result = false;
        string error = null;
        RalleZaApi.GetGemBooster(new GetGemBoosterRequest(), r => result = true, e => error = e.errorMsg);
        Host.Run();
        Assert.False(result);
        Assert.StartsWith("404", error);

        // With the link emptied and the server gone, the call still ends in the error callback
        // with a message, never in the result callback.
        PlayerPrefs.SetString("GET_BOOSTER_AND_GEM", "");
        Host.server.Dispose();
        error = null;
        RalleZaApi.GetGemBooster(new GetGemBoosterRequest(), r => result = true, e => error = e.errorMsg);
        Host.Run();
        Assert.False(result);
        Assert.NotNull(error);
    }

    [Fact]
    public void CallsThatNeedALoginEndWithNoCallbackWhenLoggedOut()
    {
        // No login has happened in this test, so all eight calls must end silently, with neither
        // the success nor the error callback running.
        int calls = 0;
        RalleZaApi.LoginWithGoogle(new LoginWithGoogleRequest(), r => calls++, e => calls++);
        RalleZaApi.GetGemBooster(new GetGemBoosterRequest(), r => calls++, e => calls++);
        RalleZaApi.SetGemBooster(new SetGemBoostRequest(), r => calls++, e => calls++);
        RalleZaApi.GetLeaderboard(new LeaderboardLevelRequest(), r => calls++, e => calls++);
        RalleZaApi.GetLevelRankLeaderboard(new LeaderboardLevelRankRequest(), r => calls++, e => calls++);
        RalleZaApi.GetScoreRankLeaderboard(new LeaderboardScoreRankRequest(), r => calls++, e => calls++);
        RalleZaApi.SetPlayerData(new SavePlayerDataRequest(), r => calls++, e => calls++);
        RalleZaApi.GetPlayerData(new GetPlayerDataRequest(), r => calls++, e => calls++);
        Host.Run();
        Assert.Equal(0, calls);
    }

    [Fact]
    public void AFailedOrCancelledLoginLeavesThePlayerLoggedOut()
    {
        // A null account is a cancelled login and shows no popup. An empty access token fails with
        // "Login Fail!". A valid account with the server gone fails too, showing the popup and its
        // OK button.
        FB.account = null;
        FacebookManager.THIS.CallFBLogin();
        Host.Run();
        Assert.False(Scenes.popup.activeSelf);

        FB.account = new FacebookAccount { accessToken = "", userId = "100", name = "Alice" };
        FacebookManager.THIS.CallFBLogin();
        Host.Run();
        Assert.False(NetworkManager.THIS.IsLoggedIn);
        Assert.Equal("Login Fail!", Popup.popUpText.text);

        Host.server.Dispose();
        Login("100", "Alice");
        Assert.False(NetworkManager.THIS.IsLoggedIn);
        Assert.True(Scenes.popup.activeSelf && Popup.butOk.activeSelf);
        Assert.Equal("Login Fail!", Popup.popUpText.text);
    }

    [Fact]
    public void GemChangesCountFromTheLocalBalanceAndANoticeOpensThePopup()
    {
        // The server holds 100, but IncBalance counts from the local InitScript.Gems of 10, which
        // gives 15. The notice set after that appears in the popup on the next read.
        Login("100", "Alice");
        NetworkManager.currencyManager.SetBalance(100);
        Host.Run();
        InitScript.Gems = 10;
        NetworkManager.currencyManager.IncBalance(5);
        Host.Run();
        Host.server.SetNotice("Double gems today!");
        Assert.Equal(15, Get<int>(NetworkManager.currencyManager.GetBalance));
        Assert.True(Scenes.popup.activeSelf);
        Assert.Equal("Double gems today!", Popup.popUpText.text);
    }

    [Fact]
    public void BoostersNeedEveryKey()
    {
        Login("100", "Alice");
        // Only Boost_0 to Boost_6 are given, so the missing Boost_7 throws at once, before
        // anything is sent.
        Dictionary<string, string> set = Enumerable.Range(0, 7).ToDictionary(i => "Boost_" + i, i => "1");
        Assert.Throws<KeyNotFoundException>(() => NetworkManager.dataManager.SetBoosterData(set));
    }

    [Fact]
    public void PlayerLevelIsTheCountWhenEveryLevelHasStars()
    {
        Login("100", "Alice");
        // Both saved levels have stars, so the level is their count, 2.
        Progress(1, 10, 1);
        Progress(2, 10, 2);
        Assert.Equal(2, Get<int>(NetworkManager.dataManager.GetPlayerLevel));
    }

    [Fact]
    public void GetStarsKeepsTheHigherScore()
    {
        Login("100", "Alice");
        Progress(1, 500, 3);
        // The local score of 900 is above the server's 500, so reading the stars keeps 900 instead
        // of replacing it.
        PlayerPrefs.SetInt("Score1", 900);
        Get<Dictionary<string, int>>(NetworkManager.dataManager.GetStars);
        Assert.Equal(900, PlayerPrefs.GetInt("Score1"));
    }

    [Fact]
    public void ZeroStarsAreSavedAsALoss()
    {
        Login("100", "Alice");
        // SetStars logs its request body: 0 stars goes out with status lose and score 0, and 2
        // stars with status win.
        NetworkManager.dataManager.SetStars(0, 1);
        Assert.Contains("\"stage_id\":\"1\",\"score\":0,\"status\":\"lose\",\"star_count\":0", log.ToString());
        NetworkManager.dataManager.SetStars(2, 1);
        Assert.Contains("\"status\":\"win\",\"star_count\":2", log.ToString());
    }

    [Fact]
    public void TotalStarsStopAtTheFirstLevelWithNoSavedStars()
    {
        Login("100", "Alice");
        // Level 2 is left with no star count, so the expected values are level 1's 3 and a 0 for
        // level 3.
        PlayerPrefs.SetInt("Level.001.StarsCount", 3);
        PlayerPrefs.SetInt("Level.003.StarsCount", 2);
        NetworkManager.dataManager.SetPlayerLevel(3);
        NetworkManager.dataManager.SetTotalStars();
        Host.Run();
        // Level 3 reached the server through SetPlayerLevel, with no stars; its two stars were not sent.
        Assert.Equal(new[] { 3, 0 }, Get<Dictionary<string, int>>(NetworkManager.dataManager.GetStars).Values);
    }

    [Fact]
    public void LevelLeaderboardClearsTheSharedListOnlyOnTheLevelSelectPanel()
    {
        Login("100", "Alice");
        // The list is seeded with one entry. Outside the level-select panel the call leaves it in
        // place, and on that panel the call empties it.
        NetworkManager.leadboardList.Clear();
        NetworkManager.leadboardList.Add(new LeadboardPlayerData());
        Get<List<LeadboardPlayerData>>(c => NetworkManager.friendsManager.GetLeadboardOnLevel(1, c));
        Assert.Single(NetworkManager.leadboardList);
        LevelManager.THIS.gameStatus = GameStatus.LevelSelectPanel;
        Get<List<LeadboardPlayerData>>(c => NetworkManager.friendsManager.GetLeadboardOnLevel(1, c));
        Assert.Empty(NetworkManager.leadboardList);
    }

    [Fact]
    public void LeaderboardRanksFrom21ShareOneSlotAndTheOwnRowIsMarked()
    {
        // 22 players log in, so P22 is the own player. Rows step down 50 per rank until rank 20 at
        // −1000, then ranks 21 and 22 both sit at −1050, and only P22's row gets the personal
        // background.
        for (int i = 1; i <= 22; i++) Login(i.ToString(), "P" + i);
        Host.Command("leaderboard");
        Person[] rows = Rows(Scenes.leaderBoard.GetComponent<LeaderBoard>().leaderBoardUI.levelRankRoot);
        Assert.Equal(-1000f, rows[19].transform.localPosition.y);
        Assert.Equal(-1050f, rows[20].transform.localPosition.y);
        Assert.Equal(-1050f, rows[21].transform.localPosition.y);
        Assert.Equal(rows[21].personalBg, rows[21].personBg.sprite);
        Assert.NotEqual(rows[21].personalBg, rows[20].personBg.sprite);
    }

    [Fact]
    public void ReopeningTheLeaderboardRemovesTheOldRowsOfBothTabs()
    {
        // After both tabs are opened, closed and reopened, each root holds just the two current
        // rows, so the old rows are removed rather than added to.
        Login("100", "Alice");
        Login("200", "Bob");
        Host.Command("leaderboard");
        Host.Command("leaderboard score");
        Host.Command("close");
        Host.Command("leaderboard");
        LeaderBoard.LeaderBoardUI ui = Scenes.leaderBoard.GetComponent<LeaderBoard>().leaderBoardUI;
        Assert.Equal(2, ui.levelRankRoot.childCount);
        Assert.Equal(2, ui.ScoreRankRoot.childCount);
    }

    [Fact]
    public void PersonRankMarks()
    {
        Person person = Object.Instantiate(Scenes.leaderBoard.GetComponent<LeaderBoard>().levelRankPersonInfoPanel, new Vector3(), Quaternion.identity).GetComponent<Person>();
        // Rank 3 takes mark 3 and background index 2 for both rank and profile; rank 8 takes mark
        // 0 and still rank background index 2.
        person.SetBackgroundImages(3);
        Assert.Equal(person.backgroundImages.rankLvlMarkList[3], person.rankLvlMark.sprite);
        Assert.Equal(person.backgroundImages.rankBgList[2], person.img_rankBg.sprite);
        Assert.Equal(person.backgroundImages.profileBgList[2], person.img_profileBg.sprite);
        person.SetBackgroundImages(8);
        Assert.Equal(person.backgroundImages.rankLvlMarkList[0], person.rankLvlMark.sprite);
        Assert.Equal(person.backgroundImages.rankBgList[2], person.img_rankBg.sprite);
    }

    [Fact]
    public void TopUpChecksRunInOrderWithTheirPopups()
    {
        // Logged out, the top-up command opens the login panel instead of the form.
        Host.Command("topup");
        Assert.True(Scenes.login.activeSelf);
        Assert.False(Scenes.topUp.GetComponent<TopUpScript>().topUpInputUI.activeSelf);
        Host.Command("close");
        Login("100", "Alice");
        Host.Command("topup");
        // Each step changes one field and sends, and the popup text must match the next failing
        // check exactly before OK closes it. A code that was never registered then ends on the
        // invalid-code result.
        string[][] steps =
        {
            new[] { "phone 09-1", "zkef;eHygwf (odkY) aiGjznfhuk'f rSm;,Gif;aeygonf" },
            new[] { "phone 0912", "atmfya&wm a&G;cs,fyg" },
            new[] { "operator 1", "zkef;eHygwfudk *Pef; 9vHk; tenf;qHk;jznfhyg" },
            new[] { "phone 091234567", "aiGjznfhuk'f udk *Pef; 16vHk; tenf;qHk;jznfhyg" },
        };
        foreach (string[] step in steps)
        {
            Host.Command(step[0]);
            Host.Command("send");
            Assert.Equal(step[1], Popup.popUpText.text);
            Host.Command("ok");
        }
        Host.Command("code 1234567890123456");
        Host.Command("send");
        Assert.Equal("This top-up code is not valid.", Scenes.topUp.GetComponent<TopUpScript>().resultText.text);
    }

    [Fact]
    public void PopupQuitQuestionSwapsTheButtonsAndHidingClearsTheMapFlags()
    {
        // The quit question hides OK and shows Quit and Cancel. Hiding the popup clears both map
        // flags, including the isInfoShow that the test set.
        Host.Command("quit");
        Assert.False(Popup.butOk.activeSelf);
        Assert.True(Popup.butQuit.activeSelf && Popup.butCancle.activeSelf);
        Assert.Equal("aocsmNyDvm;", Popup.popUpText.text);
        MapCamera.instance.isInfoShow = true;
        Scenes.popup.SetActive(false);
        Assert.False(MapCamera.instance.isUiShow || MapCamera.instance.isInfoShow);
    }

    [Fact]
    public void DialogueStartsWithTheMainCharacterAndAClickWhileTypingOnlySpeedsUp()
    {
        // A first line of 1 starts with the main character, and "dialogue 0" sets ComicMap1.
        // Clicks while typing only cut typeDelay to 0.001, so the line stays unfinished until
        // Host.Run completes it, and skip then loads the game scene.
        Host.Command("dialogue 0 " + Write("1\nHi\nA long second line"));
        DialogueManager dialogue = GameObject.Find("Dialogue").GetComponent<DialogueManager>();
        Assert.True(dialogue.mainChar.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ComicMap1"));
        Engine.Click(0);
        Engine.Frame();
        Engine.Click(0);
        Engine.Frame();
        Assert.Equal(.001f, dialogue.typeDelay);
        Assert.NotEqual("A long second line", dialogue.textBox.text);
        Host.Run();
        Assert.Equal("A long second line", dialogue.textBox.text);
        Host.Command("skip");
        Assert.Equal("game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeClosesTheNoticeAndRemovesTheWebView()
    {
        // Escape closes the notice the same way the close button does: the WebViewObject is gone
        // and the view is hidden.
        Host.Command("notice");
        Host.Command("key escape");
        Assert.Null(GameObject.Find("WebViewObject"));
        Assert.False(Scenes.notice.GetComponent<Controller>().webView.activeSelf);
    }
}
