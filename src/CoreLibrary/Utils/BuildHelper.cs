/*
 * Compares the device's SDK level with fixed releases: O is API 26, NMr1 is 25, N is 24 and M is
 * 23. Callers use these to guard newer platform calls.
 */
using Android.OS;

namespace CoreLibrary.Utils
{
	public class BuildHelper
	{
		public static bool IsAtLeastAPI26()
		{
			return Build.VERSION.SdkInt >= BuildVersionCodes.O;
		}
		
		public static bool IsAtLeastAPI25()
		{
			return Build.VERSION.SdkInt >= BuildVersionCodes.NMr1;
		}
        
        public static bool IsAtLeastAPI24()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.N;
        }
        
        public static bool IsAtLeastAPI23()
		{
			return Build.VERSION.SdkInt >= BuildVersionCodes.M;
		}
	}
}
