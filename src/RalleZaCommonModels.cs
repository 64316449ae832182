/*
 * Holds the fields shared by every request and every result.
 */
using System;
using UnityEngine;
using RalleZa.ClientModels;


[System.Serializable]
public class RalleZaCommonRequest
{
    /// <summary>
    /// Initializers run when a request is constructed, so NetworkManager.THIS must already exist.
    /// </summary>
    public string fbid = NetworkManager.THIS.fbid;
    public string udid = NetworkManager.THIS.udid;
    public string bgid = NetworkManager.THIS.bgid;
	public string version = PlayerPrefs.GetString("GAME_VERSION");
	public string platform = "2";
}

[System.Serializable]
public class RalleZaCommonResult
{
    public int result;
    public string message;
    public string fbid;
    public string bgid;
}
