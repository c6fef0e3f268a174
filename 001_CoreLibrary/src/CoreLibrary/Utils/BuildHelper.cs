using Android.OS;

namespace CoreLibrary.Utils
{
	/// <summary>
	/// Checks run against the device's SDK level at runtime.
	/// </summary>
	public class BuildHelper
	{
		public static bool IsAtLeastAPI26()
		{
			return (int) Build.VERSION.SdkInt >= 26;
		}
		
		public static bool IsAtLeastAPI25()
		{
			return (int) Build.VERSION.SdkInt >= 25;
		}
        
        public static bool IsAtLeastAPI24()
        {
            return (int) Build.VERSION.SdkInt >= 24;
        }
        
        public static bool IsAtLeastAPI23()
		{
			return (int) Build.VERSION.SdkInt >= 23;
		}
	}
}
