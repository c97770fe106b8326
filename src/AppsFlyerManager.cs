/*
 * Keeps one AppsFlyer tracking object alive across scenes and reports purchases to it.
 * CreateInstance returns the existing singleton or instantiates the prefab from Resources. Awake
 * removes a duplicate component and marks the survivor DontDestroyOnLoad, and Start initialises
 * the SDK with the dev key and app ID. AFSendPurchaseEvent is static and returns without reporting
 * while no instance exists, so purchases made before creation are not sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsFlyerManager : Quarotor.Foundation.SingletonMonoBehaviour<AppsFlyerManager>
{

	// AppsFlyer dev key
	private const string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";

	// Apple app ID  for iOS only. Should be set for iOS. 
	private const string AppleAppID = "YOUR_APPLE_APP_ID";

	// app's package on Google Play for Android only. Should be set for Android.
	private const string GooglePlayPackageName = "YOUR_GOOGLE_PLAY_PACKAGE_NAME";

	public static AppsFlyerManager CreateInstance()
	{
		if (instance != null) {
			return instance;
		} else {
			return Instantiate(Resources.Load<AppsFlyerManager>("Prefabs/Common/Mobile/AppsFlyerManager"));
		}
	}

	void Awake(){
		if(this != AppsFlyerManager.Instance){
			// Destroy(this) removes only the duplicate component and leaves its GameObject in the
			// scene.
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		this.InitAppsFlyer();
	}

	private void InitAppsFlyer(){
		DebugEx.Log("Calling Init AppsFlyer".Color(Color.green));
		AppsFlyer.init(AppsFlyerDevKey);
		AppsFlyer.setAppID(GooglePlayPackageName);
	}

	public static void AFSendPurchaseEvent(string currency , string item_id , string revenue)
	{
		if (instance == null) {
			return;
		}

		Dictionary<string, string> afPurchaseEvent = new Dictionary<string,string> ();
		afPurchaseEvent.Add ("af_revenue", revenue);
		afPurchaseEvent.Add ("af_content_id", item_id);
		afPurchaseEvent.Add ("af_currency", currency);
		// Each event reports a quantity of one; revenue and currency pass through as the strings
		// given.
		afPurchaseEvent.Add ("af_quantity", "1");
		AppsFlyer.trackRichEvent ("af_purchase", afPurchaseEvent);

		DebugEx.Log(string.Format("AFSendPurchaseEvent => currency:{0},item_id:{1},revenue:{2}",currency,item_id,revenue).Color(Color.cyan));
	}
}
