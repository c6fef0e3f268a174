/*
 * Hides the base class's static logging calls with new ones that write to Android's log under one
 * fixed tag, at the error, warning and info levels. Calls made through the base type still reach
 * the base methods.
 */
using System.Diagnostics;
using Android.Util;

namespace CoreLibrary.Utils
{
	public class Log : EVROLIN.Utils.Log
	{
		protected static string LogTag = "Android";
		
		public new static void Debug(string message)
		{
		}

		public new static void Error(string message)
		{
			Android.Util.Log.Error(LogTag, message);
		}
		
		public new static void Warn(string message)
		{
			Android.Util.Log.Warn(LogTag, message);
		}
		
		public new static void Info(string message)
		{
			Android.Util.Log.Info(LogTag, message);
		}
	}
}
