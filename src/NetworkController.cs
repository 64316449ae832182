/*
 * Holds a network toggle and exposes the most recently awakened instance statically.
 */
using UnityEngine;

public class NetworkController : MonoBehaviour
{
	public bool useZenralorNetwork;

    public static NetworkController instance = null;

    private void Awake ()
    {
        instance = this;
    }

    void Start ()
    {
	
	}
	
	void Update ()
    {
	
    }
}
