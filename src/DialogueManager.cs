/*
 * Plays one level's comic dialogue and then loads the "game" scene. Start reads the level from
 * PlayerPrefs, splits that level's script into lines and marks the level's comic as seen. It then
 * starts a coroutine that waits two seconds before bringing in the first speaker and typing the
 * first line. From then on, Update moves through the lines on each click, ToggleChar swaps the
 * speakers, and Typing reveals one character at a time. After the last line, ChangeScene fades out
 * before loading.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class DialogueManager : MonoBehaviour
{
    public DialogueData dialogueData;
    public Image background;
    public Text textBox;

    public float typeDelay;

    public GAui mainChar;
    public GAui secondChar;

    int curLevel = 0;

    string[] dialogueArray;
    int dialogueArrayIndex;

    bool isTyping;
    //text type true or false
    bool isMainChar;
    //text person true or false

    bool isDialogStart;

    void Start()
    {
        // The same index selects scriptFiles, bgImages and chars, so all three arrays need an
        // entry for every saved level.
        curLevel = PlayerPrefs.GetInt("DialogueLevel", 0);
        
        // Each text line becomes one entry. Entry 0 holds the number that picks the first speaker,
        // so the spoken text starts at index 1.
        dialogueArray = dialogueData.scriptFiles[curLevel].text.Split('\n');
        background.sprite = dialogueData.bgImages[curLevel];
        secondChar.GetComponent<Image>().sprite = dialogueData.chars[curLevel];
        
        dialogueArrayIndex = 1;

        int person = System.Convert.ToInt32(dialogueArray[0]);

        // Levels 0 to 9 set a flag named one higher; for example, level 2 sets ComicMap3. Any
        // other level sets nothing.
        switch(curLevel)
        {
            case 0:
                PlayerPrefs.SetInt("ComicMap1", 1);
                break;
            case 1:
                PlayerPrefs.SetInt("ComicMap2", 1);
                break;
            case 2:
                PlayerPrefs.SetInt("ComicMap3", 1);
                break;
            case 3:
                PlayerPrefs.SetInt("ComicMap4", 1);
                break;
            case 4:
                PlayerPrefs.SetInt("ComicMap5", 1);
                break;
            case 5:
                PlayerPrefs.SetInt("ComicMap6", 1);
                break;
            case 6:
                PlayerPrefs.SetInt("ComicMap7", 1);
                break;
            case 7:
                PlayerPrefs.SetInt("ComicMap8", 1);
                break;
            case 8:
                PlayerPrefs.SetInt("ComicMap9", 1);
                break;
            case 9:
                PlayerPrefs.SetInt("ComicMap10", 1);
                break;
            default:
                break;
        }
            
        StartCoroutine(StartDialogue(person));
    }

    IEnumerator StartDialogue(int person)
    {
        // isDialogStart stays false during this wait, so Update ignores clicks until the first
        // line starts.
        yield return new WaitForSeconds(2);
        isDialogStart = true;

        if (person == 1)
        {
            Debug.Log("Main Character start.");
            // With person 1, mainChar enters and isMainChar is set false, so the next ToggleChar
            // brings secondChar in.
            isMainChar = false;
            mainChar.MoveIn();
            StartCoroutine(Typing(dialogueArray[dialogueArrayIndex]));
        }
        else
        {
            isMainChar = true;
            secondChar.MoveIn();
            StartCoroutine(Typing(dialogueArray[dialogueArrayIndex]));
        }
        
    }


    /// <summary>
    /// isMainChar true means secondChar is on screen and mainChar speaks next. Each call swaps
    /// which character is shown and flips the flag.
    /// </summary>
    void ToggleChar()
    {
        if (isMainChar)
        {
            mainChar.MoveIn();
            secondChar.MoveOut();
            isMainChar = false;
        }
        else
        {
            mainChar.MoveOut();
            secondChar.MoveIn();
            isMainChar = true;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!isDialogStart)
                return;

            // A click during typing only shortens the per-character delay so the line finishes
            // almost at once. The next line resets the delay to 0.1, so the inspector value
            // applies to the first line only.
            if (isTyping)
                typeDelay = .001f;
            else
            {
                dialogueArrayIndex++;

                if (dialogueArrayIndex < dialogueArray.Length)
                {
                    typeDelay = .1f;
                    ToggleChar();
                    StartCoroutine(Typing(dialogueArray[dialogueArrayIndex]));
                }
                else
                {
                    StartCoroutine(ChangeScene("game"));
                }
            }
        }
    }

    IEnumerator ChangeScene (string sceneName)
    {
        // BeginFade(1) fades towards opaque. The value it returns is waited as seconds before the
        // scene loads.
        float delay = GetComponent<Fade>().BeginFade(1);

        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(sceneName);
    }

    IEnumerator Typing(string str)
    {
        isTyping = true;
        textBox.text = string.Empty;

        
        // typeDelay is read again for every character, so a click mid-line speeds up the remaining
        // characters.
        for(int i = 0; i < str.Length; ++i)
        {
            textBox.text += str[i];
            yield return new WaitForSeconds(typeDelay);
        }

        isTyping = false;
    }

    public void OnSkip()
    {
        StartCoroutine(ChangeScene("game"));
    }

}
