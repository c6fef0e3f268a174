using System;
using System.IO;
using Xunit;

// The Android stand-in is one process with static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaugeMonitor.Tests
{
	/// <summary>A fresh phone storage folder for a test.</summary>
	public static class Storage
	{
		public static string NewFolder()
		{
			var dir = Path.Combine(Path.GetTempPath(), "gaugemonitor-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}

	/// <summary>The app's strings, as the screen shows them.</summary>
	public static class Strings
	{
		public static string Get(string name) => Android.App.ActivityThread.Resources.GetString(
			Android.App.ActivityThread.Resources.GetIdentifier(name, "string", null));
	}

	/// <summary>The app on the phone stand-in, driven by the phone's commands.</summary>
	public sealed class App
	{
		public const string Gauge = "A1207:10001,00:11:22:AA:BB:01";

		public App(string storage = null, params string[] gauges) : this(storage ?? Tests.Storage.NewFolder(), (global::Phone.Handset)null, gauges)
		{
		}

		static App _last;

		public App(string storage, global::Phone.Handset phone, params string[] gauges)
		{
			// The app of the test before is closed first, as a phone closes it.
			if (_last != null && !_last.Phone.Closed)
				_last.Phone.Execute("quit");
			_last = this;
			Storage = storage;
			Phone = phone ?? new global::Phone.Handset(Storage, gauges);
			Screen = Phone.Start();
			Assert.DoesNotContain("crash:", Screen);
		}

		public string Storage { get; }

		public global::Phone.Handset Phone { get; }

		public string Screen { get; private set; }

		/// <summary>Lets time pass until the screen shows the text (the gauge's readings come at their own pace).</summary>
		public string Until(string text) => Until(() => Screen.Contains(text), text);

		public string Until(Func<bool> done, string what, int timeout = 5000)
		{
			for (var waited = 0; !done(); waited += 100)
			{
				Assert.True(waited < timeout, "waited for " + what + "\n" + Screen);
				Run("wait 100");
			}
			return Screen;
		}

		/// <summary>Taps the first gauge of the Connectivity tab and waits until the app is connected to it.</summary>
		public string Connect()
		{
			Run("menu item_connectivity", "item list 0");
			return Until(() => MainApplication.IsServiceConnected && CoreLibrary.Settings.GetString("set_connected_device") != "", "the connection");
		}

		/// <summary>Runs the commands and returns the screen after the last; a crash or an error fails the test.</summary>
		public string Run(params string[] commands)
		{
			foreach (var command in commands)
			{
				Screen = Phone.Execute(command);
				Assert.False(Screen.StartsWith("crash:") || Screen.StartsWith("error:"), command + "\n" + Screen);
			}
			return Screen;
		}
	}
}
