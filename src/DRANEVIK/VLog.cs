/*
 * Writes app messages to Unity's console, with info going through Debug.Log and errors through
 * Debug.LogError.
 */
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The app's logger over Debug.Log.
	/// </summary>
	public static class VLog
	{
		public static void log(string format, params object[] args)
		{
			Debug.Log(Format(format, args));
		}

		public static void log(VLogType type, string msg)
		{
			Debug.Log(type + ": " + msg);
		}

		public static void error(string format, params object[] args)
		{
			Debug.LogError(Format(format, args));
		}

		private static string Format(string format, object[] args)
		{
			// With no arguments the text goes out as is, so braces in a plain message can't make
			// string.Format throw.
			if (args.Length == 0)
			{
				return format;
			}
			return string.Format(format, args);
		}
	}
}
