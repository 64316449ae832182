using UnityEngine;

/// <summary>
/// The map's camera; the flags tell it that a panel or an info box is over the map.
/// </summary>
public class MapCamera : MonoBehaviour
{
    public static MapCamera instance;
    public bool isUiShow;
    public bool isInfoShow;

    void Awake()
    {
        instance = this;
    }
}
