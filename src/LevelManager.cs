/*
 * Keeps the map's GameStatus and exposes the last awakened instance through THIS.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager THIS;
    public GameStatus gameStatus;

    void Awake()
    {
        THIS = this;
    }
}
