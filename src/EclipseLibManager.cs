/*
 * Bridges Unity to the Android activity for in-app billing and push registration, making every
 * Java call through the Unity player's current activity. Purchases run in a fixed order. InAppInit
 * starts billing setup. queryInventoryFinished marks billing ready. InAppBuyItem stores the item
 * and asks the server for a payload. startInAppBuyItem then hands the item and the payload stored
 * by setPayload to Java. InAppConsumeResult_J turns a successful consume result into an add_cash
 * request to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

class EclipseLibManager : MonoBehaviour {

	/// <summary>
	/// Read once in the constructor from UnityPlayer.currentActivity; all Java calls in this class
	/// go through it.
	/// </summary>
	AndroidJavaObject currentActivity;
	private string regId = string.Empty;
	private string curPurchaseItem = string.Empty;

	/// <summary>
	/// Cleared by InAppInit and set by queryInventoryFinished; while it is false, InAppBuyItem does
	/// nothing.
	/// </summary>
	private bool isInitIAB = false;
	public int initConsumeCount;
    private string payload = string.Empty;
	private static EclipseLibManager instance;
	/// <summary>
	/// Returns the cached instance, else the first one found in the scene, else a new GameObject
	/// carrying this component, so callers never get null.
	/// </summary>
	public static EclipseLibManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(EclipseLibManager)) as EclipseLibManager;

				if (instance == null)
				{
					GameObject obj = new GameObject("EclipseLibManager");
					instance = obj.AddComponent<EclipseLibManager>();
				}
			}

			return instance;
		}
	}
	
	void Awake() {
		// Keeps the object across scene loads so the singleton and its purchase state survive.
		DontDestroyOnLoad (gameObject);
	}

	public EclipseLibManager ()
	{
		AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
	}

	/// <summary>
	/// Clearing the ready flag first makes purchases wait for the next queryInventoryFinished after
	/// a re-init; the key and debug flag go to InAppInit_U, then the user id follows.
	/// </summary>
	public void InAppInit(int user_id, bool bDebug = false)
	{
		this.isInitIAB = false; 
		string PK = "";
		PK = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

		currentActivity.Call ("InAppInit_U", PK, bDebug);

		if (currentActivity != null)
		{
			currentActivity.Call("setUserID", user_id);
		}
	}

    public void setPayload(string recvPayload)
    {
        payload = recvPayload;
    }

	public void registerApp()
	{
		if (currentActivity != null){
			currentActivity.Call("requestRegisterApp");
		}
	}
	
	public void setRegId(string id){
		this.regId = id;
		sendRegId ();
	}

	/// <summary>
	/// Sends the stored registration id with os code 1 as a regist_id packet through the network
	/// manager's coroutine.
	/// </summary>
	private void sendRegId()
	{
		Dictionary<string,object> dic = new Dictionary<string,object>();
		if (dic == null) { return; }

		dic.Add("id",this.regId);
		dic.Add ("os", 1);//Android
		StartCoroutine (NetworkModule.NetworkManager.Instance.sendData (NetworkModule.PacketInfo.regist_id, dic, false));
	}

	public void logFromEclipse(string str)
	{
	}

	private void InAppInitResult_J(string strResult)
	{
	}

	private void queryInventoryFinished(string str)
	{
		this.isInitIAB = true;
	}

	/// <summary>
	/// Only records the item and requests a payload from the server; the Java purchase itself
	/// begins later in startInAppBuyItem.
	/// </summary>
	public void InAppBuyItem(string strItemId)
	{
		if(this.isInitIAB == true)
		{
			this.curPurchaseItem = strItemId;
			StartCoroutine (NetworkModule.NetworkManager.Instance.sendData (NetworkModule.PacketInfo.request_payload, null, true));
		}
	}

	/// <summary>
	/// Uses whatever payload setPayload last stored, then clears the item id.
	/// </summary>
	public void startInAppBuyItem()
	{
		currentActivity.Call("InAppBuyItem_U", this.curPurchaseItem, this.payload);
		this.curPurchaseItem = string.Empty;
	}

	private void InAppBuyItemResult_J(string strResult)
	{
		// The string must parse as an integer. A result of 0 shows nothing, while -1005 and every
		// other code show the same purchase-stopped message box.
		int nResult = Convert.ToInt32(strResult);		

		switch(nResult)
		{
		case 0: //성공
			break;

		case (-1005):	// 결제진행 중이 아닌데, 결제실패(유저 캔슬)가 발생했으면.
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_BUY_STOP), Localization.Get(LocalizationTag.UI_MENU_OK));
			break;

		default: //실패
			UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_BUY_STOP), Localization.Get(LocalizationTag.UI_MENU_OK));
			break;
		}
	}

	/// <summary>
	/// strResult is a JSON object. Only a "Result" of 0 acts: order id, sku, token and payload are
	/// then sent as add_cash under the keys order_id, sku_id, token and pl. Any other result does
	/// nothing.
	/// </summary>
	private void InAppConsumeResult_J(string strResult)
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();

		dic = JsonReader.Deserialize<Dictionary<string,object>>(strResult);

		object _result;
		dic.TryGetValue("Result", out _result);
        int nResult = Convert.ToInt32(_result.ToString());

		switch(nResult)
		{
		case 0:	//성공
			object _orderID, _sku, _data, _token, _signature, _payload;
			string strOrderId, strSku, strData, strToken, strSignature, strPayload;

			dic.TryGetValue("OrderId", out _orderID);
			strOrderId = _orderID.ToString();
			dic.TryGetValue("Sku", out _sku);
			strSku = _sku.ToString();
			dic.TryGetValue("purchaseData", out _data);
			strData = _data.ToString();
			dic.TryGetValue("token", out _token);
			strToken = _token.ToString();
			dic.TryGetValue("signature", out _signature);
			strSignature = _signature.ToString();
			dic.TryGetValue("payload", out _payload);
            strPayload = _payload.ToString();

			Dictionary<string,object> result = new Dictionary<string, object>();
			if (result == null) { return; }

			result.Add("order_id",strOrderId);
			result.Add("sku_id",strSku);
			result.Add("token",strToken);

			result.Add("pl", strPayload);

			StartCoroutine(NetworkModule.NetworkManager.Instance.sendData (NetworkModule.PacketInfo.add_cash, result, true));
			break;
		}
	}
}
