using UnityEngine;

/// <summary>
/// The game's sound effects; its object carries the AudioSource that plays them.
/// </summary>
public class SoundBase : MonoBehaviour
{
    public static SoundBase Instance;
    public AudioClip click;

    void Awake()
    {
        Instance = this;
    }
}
