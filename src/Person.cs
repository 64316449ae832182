/*
 * Fills one leaderboard row from its info fields. InitLevelRankPlayer and InitScoreRankPlayer set
 * the texts for their tab, then both call SetBackgroundImages with the rank. A row whose isMe is
 * the string "true" also gets personalBg.
 */
using UnityEngine;
using UnityEngine.UI;


public class Person : MonoBehaviour
{
    [System.Serializable]
    public class Info
    {
        public string name;
        public int rank;
        public int currentLevel;
        public int score;
        public int star;
        public string isMe;
    }

    [System.Serializable]
    public class BackgroundImages
    {
        public Sprite[] rankBgList;
        public Sprite[] profileBgList;
        public Sprite[] rankLvlMarkList;
    }

    public Sprite personalBg;

    public Info info;
    public BackgroundImages backgroundImages;


    public Text txt_Name;
    public Text txt_Rank;
    public Text txt_Score;
    public Text txt_Star;
    public Text txt_CurrentLevel;

    public Image img_profile;
    public Image img_rankBg;
    public Image img_profileBg;

    public Image personBg;

    public Image rankLvlMark;
    public void InitLevelRankPlayer()
    {
        txt_Name.text = info.name;
        txt_Rank.text = info.rank.ToString();
        txt_CurrentLevel.text = info.currentLevel.ToString();
        SetBackgroundImages(info.rank);
        if (info.isMe == "true")
        {
            personBg.sprite = personalBg;
        }
    }

    public void InitScoreRankPlayer()
    {
        txt_Name.text = info.name;
        txt_Score.text = info.score.ToString();
        txt_Rank.text = info.rank.ToString();
        txt_Star.text = info.star.ToString();
        SetBackgroundImages(info.rank);
        if (info.isMe == "true")
        {
            personBg.sprite = personalBg;
        }

    }

    /// <summary>
    /// Ranks 1 to 5 use the mark whose index equals the rank, and every other rank uses mark 0. The
    /// backgrounds use rank-1, so rank 1 takes index 0. Ranks 6 and above keep the prefab's
    /// backgrounds. rankLvlMarkList needs six entries and the other two lists need five.
    /// </summary>
    public void SetBackgroundImages(int rank)
    {
        if(rank == 1)
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[1];
        }else if(rank == 2)
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[2];
        } else if(rank == 3)
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[3];
        } else if (rank == 4)
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[4];
        }else if (rank == 5)
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[5];
        } else
        {
            rankLvlMark.sprite = backgroundImages.rankLvlMarkList[0];
        }

        if(rank < 6)
        {
            img_rankBg.sprite = backgroundImages.rankBgList[rank-1];
            img_profileBg.sprite = backgroundImages.profileBgList[rank - 1];
        }
        
    }
}
