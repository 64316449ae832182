using UnityEngine;

/// <summary>
/// Holds the local gem balance; the caller of GetBalance keeps it here.
/// </summary>
public class InitScript : MonoBehaviour
{
    public static int Gems;
}
