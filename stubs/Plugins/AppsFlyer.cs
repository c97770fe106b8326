// Stand-in for the AppsFlyer SDK's AppsFlyer class: no tracking here, every call does nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void init(string devKey) { }
	public static void setAppID(string appID) { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
