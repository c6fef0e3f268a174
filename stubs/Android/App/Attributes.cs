// Stand-in for the Xamarin attributes that Android.App's code generator turns into manifest
// entries; the phone reads them from the app's types as Android reads the manifest.
using System;
using Android.Content.PM;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool ResizeableActivity { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public bool AllowBackup { get; set; }
		public string Label { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataMimeType { get; set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Mcc = 1,
		Mnc = 2,
		Locale = 4,
		Touchscreen = 8,
		Keyboard = 16,
		KeyboardHidden = 32,
		Navigation = 64,
		Orientation = 128,
		ScreenLayout = 256,
		UiMode = 512,
		ScreenSize = 1024,
		SmallestScreenSize = 2048,
		LayoutDirection = 8192
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		User = 2,
		Behind = 3,
		Sensor = 4,
		Nosensor = 5,
		SensorLandscape = 6,
		SensorPortrait = 7
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1,
		MetaData = 128
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }
		public string VersionName { get; internal set; }
	}

	/// <summary>The installed app's package: what the manifest declares.</summary>
	public class PackageManager : Java.Lang.Object
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != Android.App.ActivityThread.PackageName)
				throw new NameNotFoundException(packageName);
			// This stub ignores the flags and fills only PackageName and VersionName, unlike
			// Android, which also fills the activities and metadata the flags ask for. Any package
			// other than the app's own throws NameNotFoundException.
			return new PackageInfo
			{
				PackageName = packageName,
				VersionName = Android.App.ActivityThread.VersionName
			};
		}

		public class NameNotFoundException : Java.Lang.Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Bluetooth = "android.permission.BLUETOOTH";
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
			public const string Nfc = "android.permission.NFC";
			public const string Vibrate = "android.permission.VIBRATE";
		}
	}
}
