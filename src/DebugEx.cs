/*
 * Static wrappers that pass each message or exception unchanged to the matching UnityEngine.Debug
 * method.
 */
using System;

/// <summary>
/// ログ出力. Forwards to UnityEngine.Debug.
/// </summary>
public static class DebugEx
{
	#region Method
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static void LogException(Exception exception)
	{
		UnityEngine.Debug.LogException(exception);
	}
	#endregion // Method
}
