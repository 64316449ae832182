using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Facebook.Unity;
using RalleZa;
using RalleZa.ClientModels;

/// <summary>
/// A plain holder for one friend list entry. Fields are public and set after the empty constructor.
/// </summary>
public class FriendData
{
    public string userID;           		// User ID from RalleZa
    public string FacebookID;				// For Check Facebook ID
    public Sprite picture;					// For Default Friend's Avatar from Facebook
    public int level;						// "friend's level" for Display on Friend List
    public GameObject avatar;				// Friend Avatar, It's for Sprite or Image of the game.

    public FriendData() { }      
}
