/*
 * Reads device identifiers on Android through Unity's Java bridge. Each method starts from the
 * UnityPlayer class's current activity and returns an empty string when that activity, or the
 * content resolver in GetAndroidID, comes back null. GetAndroidID reads the secure settings entry
 * android_id through the activity's content resolver. GetIMEI asks the telephony system service
 * for its device ID and logs, rather than rethrows, any exception from that call.
 */
using UnityEngine;

public static class AndroidUtil
{

	public static string GetAndroidID()
	{
		string androidID = string.Empty;
		AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (UnityPlayerClass == null) {
			return androidID;
		}
		AndroidJavaObject currentActivity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		if (currentActivity == null) {
			return androidID;
		}
		AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
		if (contentResolver == null) {
			return androidID;
		}
		AndroidJavaClass androidSecure = new AndroidJavaClass("android.provider.Settings$Secure");
		if (androidSecure == null) {
			return androidID;
		}
		// Calls the static Settings.Secure.getString with the content resolver and the android_id
		// key; its result replaces the empty default.
		androidID = androidSecure.CallStatic<string>("getString", contentResolver, "android_id");
		return androidID;
	}

	public static string GetIMEI()
	{
		string imei = string.Empty;
		AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if (UnityPlayerClass == null) {
			return imei;
		}
		AndroidJavaObject currentActivity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		if (currentActivity == null) {
			return imei;
		}
		AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
		if (currentActivity == null) {
			return imei;
		}
		// Reads the string value of Context.TELEPHONY_SERVICE so that getSystemService receives
		// the service name Android expects.
		string context = contextClass.GetStatic<string>("TELEPHONY_SERVICE");
		AndroidJavaObject telephonyService = currentActivity.Call<AndroidJavaObject>("getSystemService", context);

		try{
			// An exception thrown here is logged and the method falls back to the empty default.
			imei = telephonyService.Call<string>("getDeviceId");
		}catch(System.Exception ex){
			Debug.LogException (ex);
		}
		return imei;
	}
}
