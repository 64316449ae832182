/*
 * Draws a full-screen texture whose alpha moves towards fadeDir at fadeSpeed per second, clamped
 * to 0..1. BeginFade sets the direction, and after each scene load the texture starts opaque and
 * fades out.
 */
using UnityEngine; 


public class Fade : MonoBehaviour
{
    public Texture2D texture2D;
    public float fadeSpeed;

    int drawDepth;
    float alpha;
    int fadeDir = -1;

	void Awake ()
    {
        QualitySettings.vSyncCount = 0;
	}
	
    void OnGUI()
    {
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture2D);
    }

    public float BeginFade (int dir)
    {
        fadeDir = dir;
        return fadeSpeed;
    }
    
    void OnLevelWasLoaded() 
    {
        alpha = 1f;
        BeginFade(-1);
    }

}
