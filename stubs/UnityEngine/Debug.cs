// Stand-in for Unity's UnityEngine.Debug: the console. Errors and exceptions are kept in
// Engine.Errors and written to standard error; plain logs go to Engine.Log when it is set.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			if (Engine.Log != null) Engine.Log.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			if (Engine.Log != null) Engine.Log.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Engine.AddError("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Engine.AddError("Exception: " + exception);
		}
	}
}
