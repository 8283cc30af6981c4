/*
 * Relays in-app purchases through the Android activity: Buy starts a purchase and saves the
 * returned order pair in PlayerPrefs, BuyOK adds gold by product id and updates the label, and
 * GetOrderDetail sends the saved pair back. Start must have set the static activity before any of
 * these Android calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ADAndIAP : MonoBehaviour {
	public Text m_LuBi;
	public static AndroidJavaObject activity;
	static Dictionary<string ,int> ac;
	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			activity.Call("CallReqIDToUnity");
			
		}
	}

	public void Buy099(){
		Buy ("animalsquare099");
	}

	public void Buy499(){
		Buy ("animalsquare499");
	}
	
	public void Buy999(){
		Buy ("animalsquare999");
	}

	public void Buy(string productId){
		if (Application.platform == RuntimePlatform.Android) {
			string[] ordersdk = activity.Call<string[]>("Buy",productId);
			// The array's second element is stored as the order id and the first as the article
			// id.
			SetOrder(ordersdk[1],ordersdk[0]);
		}
	}


	public void ShowAD(){
	}

	public void BuyOK(string productId){
		// Unknown ids add no gold, but the label below is still refreshed; "fall" clears the saved
		// order instead.
		switch (productId) {
		case "animalsquare099":
			GameData.AddGold(90);
			break;
		case "animalsquare499":
			GameData.AddGold(500);
			break;
		case "animalsquare999":
			GameData.AddGold(1200);
			break;
		case "fall":
			DelectOrder();
			break;
		default:
			
			break;
		}
		if (m_LuBi != null) {
			m_LuBi.text = "X" + GameData.gold;
		}

	}
	
	///订单信息
	public void  SetOrder(string orderID,string articleID){
		PlayerPrefs.SetString("orderID",orderID);
		PlayerPrefs.SetString("articleID",articleID);
	}
	
	public string[] GetOrder(){
		string[] strs = new string[2];
		strs[0] =	PlayerPrefs.GetString("orderID");
		strs[1] = PlayerPrefs.GetString("articleID");
		return strs;
	}
	
	public void DelectOrder(){
		// Clearing writes a single space, so GetOrder afterwards returns two one-space strings.
		PlayerPrefs.SetString("orderID"," ");
		PlayerPrefs.SetString("articleID"," ");
	}
	
	
	public void GetOrderDetail(){
		string[] ss = GetOrder();
		string orderid = ss[0];
		string fruitcode = ss[1];
		if (Application.platform == RuntimePlatform.Android) {
			activity.Call("getOrderDetail",orderid,fruitcode);
		}
	}
	
}
