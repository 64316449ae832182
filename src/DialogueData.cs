/*
 * Asset holding dialogue backgrounds, script files and characters, indexed by level.
 */
using UnityEngine;

public class DialogueData : ScriptableObject
{
    
    public Sprite[] bgImages;
 
    public TextAsset[] scriptFiles;
 
    public Sprite[] chars;
    public Sprite mainChar;
}
