using UnityEngine;

/// <summary>
/// Has no behavior.
/// </summary>
public class LoginManager : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
    }
}
