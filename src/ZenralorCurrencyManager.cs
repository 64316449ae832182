using System;
using UnityEngine;

using RalleZa;
using RalleZa.ClientModels;

public class ZenralorCurrencyManager : ICurrencyManager 
{
    /// <summary>
    /// Add any balance change by specified amount in the currency managed by this system.
    /// </summary>
    /// <param name="amount">Amount by which to increment the balance in currency</param>
    public void IncBalance(int amount){
        Debug.Log("Zenralor Game Inc Balance.");
        
        var RequestBalance = new SetGemBoostRequest();
        // Sends the absolute total, not a delta: with 50 local gems and amount 10, the request
        // sets 60.
        RequestBalance.gem = InitScript.Gems + amount;
        RalleZaApi.SetGemBooster(RequestBalance, 
            (SetGemBoostResult result) => {
                // Only a result of 1 is logged; any other value passes silently.
                if(result.result == 1){
                    Debug.Log("Increase Gem Successful.");
                }
            }, (LoginError error) => {                
                Debug.Log(error.errorMsg);
        });           
    }

    /// <summary>
    /// Subtract any balance change by specified amount in the currency managed by this system.
    /// </summary>
    /// <param name="amount">Amount by which to decrement the balance in currency</param>
    public void DecBalance(int amount) {
        Debug.Log("Zenralor Game Dec Balance.");

        var RequestBalance = new SetGemBoostRequest();
        // This is also an absolute total from the local count: 50 gems minus 10 sends 40.
        RequestBalance.gem = InitScript.Gems - amount;
        RalleZaApi.SetGemBooster(RequestBalance,
            (SetGemBoostResult result) => {
                if (result.result == 1)
                {
                    Debug.Log("Decrease Gem Successful.");
                }
            }, (LoginError error) => {
                Debug.Log(error.errorMsg);
            });
    }
	
	/// <summary>
	/// Get a delegate which remembers the current balance. 
	/// </summary>
	public void GetBalance(Action<int> Callback) {
        Debug.Log("Zenralor Game Get Balance.");

        var RequestBalance = new GetGemBoosterRequest();         
        RalleZaApi.GetGemBooster(
           RequestBalance,
           (GetGemBoostResult result) => {
               // The callback runs before the popup check. It is never called on error, so callers
               // get no value then.
               Callback(result.gem);

               // A null message also differs from string.Empty and enters this branch.
               if(result.noti_message != string.Empty)
               {
                    Debug.Log("Noti Message : " + result.noti_message);
                    // Needs an active CanvasGlobal object with a PopUpMessage child carrying
                    // PopupScript.
                    GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").gameObject.SetActive(true);
                    GameObject.Find("CanvasGlobal").transform.Find("PopUpMessage").GetComponent<PopupScript>().popUpText.text = result.noti_message;
               }

               },(LoginError error) => {
                    Debug.Log(error.errorMsg);
               });
    }

	/// <summary>
	/// Set balance in currency to the specified value.
	/// </summary>
	/// <param name="newbalance">New balance (in currency)</param>
	public void SetBalance(int newbalance) {
        Debug.Log("Zenralor Game Set Balance.");

        var RequestBalance = new SetGemBoostRequest();
        // The value is sent as is, without reading the local gem count.
        RequestBalance.gem = newbalance;
        RalleZaApi.SetGemBooster(RequestBalance,
            (SetGemBoostResult result) => {
                if (result.result == 1)
                {
                    Debug.Log("Set Gem Successful.");
                }
            }, (LoginError error) => {
                Debug.Log(error.errorMsg);
            });      
    }

   

}
