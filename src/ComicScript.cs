using UnityEngine;
using UnityEngine.UI;



public class ComicScript : MonoBehaviour
{
    public GameObject[] comics;
    public TextAsset dialougText;
    public Text writer;

    private int curLevel;
    private int curComicId;
    private string[] sentences;

    private int dialougId;

    // Start is called before the first frame update
    void Start()
    {
        curLevel = PlayerPrefs.GetInt("CUR_LEVEL",0);
        // Splitting only on '\n' leaves a trailing '\r' on each line of a CRLF file.
        sentences = dialougText.text.Split('\n');
        Debug.Log(sentences[0]);
        InitComic(curLevel);
        ShowText();
    }

    public void InitComic(int _curLevel)
    {
        ShowComicById(_curLevel);
    }

   
    void ShowComicById(int id)
    {
        foreach(GameObject go in comics)
        {
            go.SetActive(false);
        }

        // Only the panel at index id is turned on. An id outside 0..Length-1 leaves every panel
        // hidden, because all were switched off above.
        for(int i=0;i<comics.Length;i++)
        {
            if(i==id)
            {
                comics[i].SetActive(true);
                break;
            }
        }
        
    }

   
    private void ShowText()
    {
        string[] dialogues = dialougText.text.Split('\n');
        // Once dialougId passes the last line the text stays on that line, while dialougId keeps
        // counting up with each click.
        if (dialougId < dialogues.Length)
            writer.text = dialogues[dialougId];
    }

    // Update is called once per frame
    void Update()
    {
       
        if(Input.GetMouseButtonDown(0))
        {
            OnClickComic();
        }
    }

    
    void OnClickComic()
    {
        dialougId++;
        ShowText();
    }



}
