/*
 * Builds a two-tab leaderboard each time the object is enabled. OnEnable clears the old rows,
 * shows a loading overlay and requests the level-rank and score-rank lists plus the player's own
 * entry. Rows are added from the server callbacks whenever they arrive. Separately, Update counts
 * frames and hides the overlay after loadingDutation frames. Each row is a prefab instance with a
 * Person component, placed below its tab's root by rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoard : MonoBehaviour
{

    /// <summary>
    /// Inspector-set references. tabSprites needs at least four entries, because the tab switches
    /// use indices 0 to 3.
    /// </summary>
    [System.Serializable]
    public class LeaderBoardUI
    {
        public Transform levelRankRoot;
        public Transform ScoreRankRoot;

        public GameObject scoreRankUI;
        public GameObject levelRankUI;
        public GameObject loadingUI;
        public Image levelTabBg;
        public Image ScoreTabBg;
        public Image playerProfie;
        public Text playerName;
        public Text playerLevel;
        public Sprite[] tabSprites;
    }
    public LeaderBoardUI leaderBoardUI;
    public GameObject levelRankPersonInfoPanel;
    public GameObject scoreRankPersonInfoPanel;



    /// <summary>
    /// Measured in frames, because loadingTimer grows by one per Update.
    /// </summary>
    public int loadingDutation;
    public float spacingValue;
    private int loadingTimer;
    private bool loading;
    
    private void OnEnable()
    {
        // CleanPersonsPanel must run before the new requests, or rows created by fast callbacks
        // could be destroyed along with the old ones.
        CleanPersonsPanel();
        leaderBoardUI.loadingUI.SetActive(true);
        SwithToLevelUITab();
        loading = true;
        GenerateLeaderBoard();
        GeneratePlayerProfile();
    }

    private void Update()
    {
        ShowLoading();
    }

    private void ShowLoading()
    {
        if (!loading)
            return;

        // With loadingDutation 60, the overlay hides on the 61st frame after enabling, about one
        // second at 60 fps. It hides whether or not the server has answered.
        loadingTimer++;
        if (loadingTimer > loadingDutation)
        {
            // Switches back to the level tab as the overlay hides, even if the score tab was
            // chosen during loading.
            SwithToLevelUITab();
            leaderBoardUI.loadingUI.SetActive(false);
            loading = false;
            loadingTimer = 0;
        }

    }

    private void CleanPersonsPanel()
    {
        // The tag search finds active rows only, so both tabs are shown while the old rows are
        // removed; OnEnable switches to the level tab right after.
        leaderBoardUI.scoreRankUI.SetActive(true);
        leaderBoardUI.levelRankUI.SetActive(true);
        GameObject[] tg = GameObject.FindGameObjectsWithTag("personPanel");
        for (int a = 0; a < tg.Length; a++)
        {
            Destroy(tg[a]);
        }
    }

    private void GenerateLeaderBoard()
    {
        // The two requests are independent. Each callback adds one row per list entry, in list
        // order.
        ZenralorLeaderboardManager.THIS.GetLevelRankLeaderboard(
            (List<RalleZa.ClientModels.LevelRankLeaderboardPlayerData> list) =>
            {

                for (int i = 0; i < list.Count; i++)
                {
                    AddPlayerToLevelRankLeaderboard(list[i]);
                }
            }
            );
        

        ZenralorLeaderboardManager.THIS.GetScoreRankLeaderboard(
           (List<RalleZa.ClientModels.ScoreRankLeaderboardPlayerData> list) =>
           {

               for (int i = 0; i < list.Count; i++)
               {
                   AddPlayerToScoreRankLeaderboard(list[i]);
               }
           }
           );
        
    }

    private void AddPlayerToLevelRankLeaderboard(RalleZa.ClientModels.LevelRankLeaderboardPlayerData tpl)
    {

        // The spawn position is overwritten next. The row goes rank × spacingValue downward, for
        // example rank 3 with spacing 50 gives y = -150. Ranks 21 and above all share the rank-21
        // slot.
        GameObject per = Instantiate(levelRankPersonInfoPanel, leaderBoardUI.levelRankRoot.position, Quaternion.identity);
        // The name is only a label. CleanPersonsPanel finds rows by the "personPanel" tag, so the
        // prefab must carry that tag.
        per.name = "personPanel" + tpl.bgid;

        if (tpl.rank < 21)
        {
            per.transform.position = Vector3.down * tpl.rank * spacingValue;
        }
        else
        {
            per.transform.position = Vector3.down * 21 * spacingValue;
        }


        // With worldPositionStays false, the position set above becomes the offset from the tab
        // root.
        per.transform.SetParent(leaderBoardUI.levelRankRoot, false);

        Person person = per.GetComponent<Person>();

        // Loads the picture from the entry's URL into this row's profile image.
        FacebookManager.THIS.GetLeaderboardPictureByURL(tpl.profile_picture, person.img_profile);

        person.info.name = tpl.name;
        person.info.rank = tpl.rank;
        person.info.isMe = tpl.is_me;
        person.info.currentLevel = tpl.level;

        // Must run after info is filled, because it copies info into the row's texts and
        // backgrounds.
        person.InitLevelRankPlayer();
    }

    private void AddPlayerToScoreRankLeaderboard(RalleZa.ClientModels.ScoreRankLeaderboardPlayerData spl)
    {
        // Mirrors the level-rank row, but under the score root and with stars and score filled in.
        GameObject per = Instantiate(scoreRankPersonInfoPanel, leaderBoardUI.ScoreRankRoot.position, Quaternion.identity);
        per.name = "personPanel" + spl.bgid;

        if (spl.rank < 21)
        {
            per.transform.position = Vector3.down * spl.rank * spacingValue;
        }
        else
        {
            per.transform.position = Vector3.down * 21 * spacingValue;
        }

        per.transform.SetParent(leaderBoardUI.ScoreRankRoot, false);

        Person person = per.GetComponent<Person>();
        FacebookManager.THIS.GetLeaderboardPictureByURL(spl.profile_picture, person.img_profile);

        person.info.name = spl.name;
        person.info.rank = spl.rank;
        person.info.isMe = spl.is_me;
        person.info.star = spl.total_stars;
        person.info.score = spl.score;


        person.InitScoreRankPlayer();
    }

    /// <summary>
    /// Makes its own level-rank request for the header. is_me is compared with the string "true".
    /// If several entries match, the last one wins; if none match, the header keeps its previous
    /// values.
    /// </summary>
    private void GeneratePlayerProfile()
    {
        ZenralorLeaderboardManager.THIS.GetLevelRankLeaderboard(
           (List<RalleZa.ClientModels.LevelRankLeaderboardPlayerData> list) =>
           {

               for (int i = 0; i < list.Count; i++)
               {
                   if (list[i].is_me == "true")
                   {
                       leaderBoardUI.playerName.text = list[i].name;
                       leaderBoardUI.playerLevel.text = list[i].level.ToString();
                       FacebookManager.THIS.GetLeaderboardPictureByURL(list[i].profile_picture, leaderBoardUI.playerProfie);
                   }


               }
           }
           );
    }

    /// <summary>
    /// The score tab active uses sprites 0 and 3; the level tab active uses 1 and 2.
    /// </summary>
    public void SwithToScoreUITab()
    {
        leaderBoardUI.scoreRankUI.SetActive(true);
        leaderBoardUI.levelRankUI.SetActive(false);
        leaderBoardUI.levelTabBg.sprite = leaderBoardUI.tabSprites[0];
        leaderBoardUI.ScoreTabBg.sprite = leaderBoardUI.tabSprites[3];

    }

    public void SwithToLevelUITab()
    {
        leaderBoardUI.scoreRankUI.SetActive(false);
        leaderBoardUI.levelRankUI.SetActive(true);
        leaderBoardUI.levelTabBg.sprite = leaderBoardUI.tabSprites[1];
        leaderBoardUI.ScoreTabBg.sprite = leaderBoardUI.tabSprites[2];

    }
}
