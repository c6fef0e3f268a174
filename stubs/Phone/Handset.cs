// Stand-in for the phone: it runs the app's process (the Android stand-in's ActivityThread) on its
// main thread, with the simulated gauges in Bluetooth range, and acts on commands as a user
// would: touches, typing, menus, dialogs, the back key, NFC tags, the Bluetooth switch, the
// document picker and the passing of time. After each command it prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Preferences;
using Android.Views;
using Android.Widget;
using Gauge;

namespace Phone
{
	public sealed class Handset
	{
		/// <summary>How long the phone lets the app run after each command, in ms.</summary>
		const int Settle = 150;
		const int LongPressTime = 600;

		readonly string _storage;
		readonly bool _bluetooth;

		public Handset(string storage, IEnumerable<string> gauges, bool bluetooth = true)
		{
			_storage = storage;
			_bluetooth = bluetooth;
			Gauges = gauges.Select(ParseGauge).ToList();
		}

		/// <summary>The gauges in range, with how the phone knows them (bonded or not).</summary>
		public List<(SimulatedGauge Gauge, bool Bonded)> Gauges { get; }

		/// <summary>"NAME,MAC[,bonded][,thickness=MM][,velocity=M/S][,off]", e.g. "A1207:123,00:11:22:AA:BB:CC,bonded".</summary>
		static (SimulatedGauge, bool) ParseGauge(string spec)
		{
			var parts = spec.Split(',');
			var gauge = new SimulatedGauge(parts[0], parts[1]);
			var bonded = false;
			foreach (var part in parts.Skip(2))
			{
				var kv = part.Split('=');
				switch (kv[0])
				{
					case "bonded":
						bonded = true;
						break;
					case "off":
						gauge.IsOn = false;
						break;
					default:
						SetGauge(gauge, kv[0], kv[1]);
						break;
				}
			}
			return (gauge, bonded);
		}

		static void SetGauge(SimulatedGauge gauge, string key, string value)
		{
			switch (key)
			{
				case "thickness":
					gauge.Thickness = double.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "velocity":
					gauge.Velocity = double.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "battery":
					gauge.Battery = int.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "contact":
					gauge.Contact = value == "on";
					break;
				case "power":
					gauge.IsOn = value == "on";
					break;
				case "calibration":
					gauge.Calibrates = value == "on";
					break;
				default:
					throw new ArgumentException("unknown gauge setting " + key + " (thickness, velocity, battery, contact on|off, power on|off, calibration on|off)");
			}
		}

		/// <summary>Boots the phone and launches the app; returns the first screen.</summary>
		public string Start()
		{
			ActivityThread.Init(_storage, typeof(GaugeMonitor.MainApplication).Assembly);
			ActivityThread.ExternalActivity = AnswerActivity;
			BluetoothAdapter.Instance.SetEnabled(_bluetooth);
			foreach (var (gauge, bonded) in Gauges)
				BluetoothAdapter.Instance.Register(new RemoteGauge(gauge), bonded);
			var battery = new Intent(Intent.ActionBatteryChanged);
			battery.PutExtra("level", 80);
			battery.PutExtra("scale", 100);
			ActivityThread.Broadcasts.SetSticky(battery);
			var error = Run(() => ActivityThread.LaunchMain());
			return (error != null ? error + "\n" : "") + Screen.Print();
		}

		/// <summary>The system's own screens: the Bluetooth switch-on request is answered at once when it is on.</summary>
		static (Result, Intent)? AnswerActivity(Intent intent)
		{
			if (intent.Action == BluetoothAdapter.ActionRequestEnable && BluetoothAdapter.Instance.IsEnabled)
				return (Result.Ok, null);
			return null;
		}

		/// <summary>Acts on one command line and returns the screen after it.</summary>
		public string Execute(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			var error = Run(() => Command(words[0], words.Length > 1 ? words[1] : null, words.Length > 2 ? words[2] : null));
			return (error != null ? error + "\n" : "") + Screen.Print();
		}

		public bool Closed => ActivityThread.Stack.Count == 0;

		/// <summary>Runs the action on the main thread, then lets the app run; an exception is reported, as a crash would be.</summary>
		string Run(Action action)
		{
			try
			{
				action();
				RunFor(Settle);
				return null;
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
			{
				RunFor(Settle);
				return "error: " + e.Message;
			}
			catch (Exception e)
			{
				return "crash: " + e;
			}
		}

		static void RunFor(int ms) => Looper.MainLooper.RunUntil(Looper.Now + ms);

		void Command(string command, string arg, string rest)
		{
			switch (command)
			{
				case "screen":
					break;
				case "tap":
					Tap(Screen.Find(Need(arg)));
					break;
				case "long":
					LongPress(Screen.Find(Need(arg)));
					break;
				case "type":
					if (!(Screen.Find(Need(arg)) is TextView text))
						throw new ArgumentException(arg + " is not a text field");
					text.Type(rest ?? "");
					break;
				case "item":
				case "longitem":
				{
					var words = Need(rest).Split(' ');
					if (!(Screen.Find(Need(arg)) is AbsListView list))
						throw new ArgumentException(arg + " is not a list");
					var position = int.Parse(words[0]);
					if (position < 0 || position >= list.Count)
						throw new ArgumentException(arg + " has no row " + position);
					if (command == "item")
						list.PerformItemClick(position);
					else
						list.PerformItemLongClick(position);
					break;
				}
				case "menu":
					Menu(Need(arg));
					break;
				case "dialog":
					Dialog(Need(arg), rest);
					break;
				case "pref":
					Preference(Need(arg), rest);
					break;
				case "pull":
					if (!(Screen.Find(Need(arg)) is SwipeRefreshLayout swipe))
						throw new ArgumentException(arg + " cannot be pulled");
					swipe.PerformRefresh();
					break;
				case "back":
					Back();
					break;
				case "nfc":
					NfcAdapter.Discover("a1207/device", Encoding.ASCII.GetBytes(Need(arg) + (rest != null ? " " + rest : "")));
					break;
				case "bt":
					Bluetooth(Need(arg));
					break;
				case "gauge":
					SetGauge(Gauge(), Need(arg), Need(rest));
					break;
				case "pick":
					Pick(Need(arg));
					break;
				case "wait":
					RunFor(int.Parse(Need(arg)));
					break;
				case "quit":
					ActivityThread.DestroyAll();
					break;
				default:
					throw new ArgumentException("unknown command " + command);
			}
		}

		static string Need(string arg) => arg ?? throw new ArgumentException("missing argument");

		/// <summary>The gauge the app is connected to, or else the first in range.</summary>
		SimulatedGauge Gauge()
		{
			if (Gauges.Count == 0)
				throw new ArgumentException("no gauge in range");
			return Gauges.Select(g => g.Gauge).FirstOrDefault(g => g.IsConnected) ?? Gauges[0].Gauge;
		}

		/// <summary>A finger on the view's centre: down, then up; unhandled touches go to the parent.</summary>
		static void Tap(View view) => Touch(view, 0);

		static void LongPress(View view) => Touch(view, LongPressTime);

		static void Touch(View view, int hold)
		{
			if (!view.Enabled && !(view is ViewGroup))
				throw new ArgumentException(Screen.Name(view) + " is disabled");
			var target = view;
			var down = new MotionEvent(MotionEventActions.Down, view.Width / 2f, view.Height / 2f);
			while (!target.DispatchTouchEvent(down))
			{
				target = target.Parent as View;
				if (target == null)
					return;
			}
			if (hold > 0)
				RunFor(hold);
			target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, view.Width / 2f, view.Height / 2f));
		}

		static void Menu(string idName)
		{
			var id = Screen.Id(idName);
			var mode = ActionModeImpl.Current;
			if (mode != null)
			{
				if (mode.Menu.FindItem(id) == null)
					throw new ArgumentException("the action mode has no item " + idName);
				mode.Click(id);
				return;
			}
			var activity = ActivityThread.Top;
			var item = activity?.OptionsMenu?.FindItem(id);
			if (item == null || !item.IsVisible)
				throw new ArgumentException("the menu has no item " + idName);
			activity.PerformOptionsItemSelected(item);
		}

		static void Dialog(string what, string rest)
		{
			if (ActivityThread.PendingExternal.Any(i => i.Action == BluetoothAdapter.ActionRequestEnable))
			{
				if (what == "positive")
					BluetoothAdapter.Instance.SetEnabled(true);
				AnswerBluetoothRequest(what == "positive" ? Result.Ok : Result.Canceled);
				return;
			}
			var dialog = Screen.TopDialog ?? throw new ArgumentException("no dialog is open");
			switch (what)
			{
				case "positive":
				case "negative":
				case "neutral":
				{
					var type = what == "positive" ? DialogButtonType.Positive : what == "negative" ? DialogButtonType.Negative : DialogButtonType.Neutral;
					if (dialog.Buttons == null || !dialog.Buttons.TryGetValue(type, out var button))
						throw new ArgumentException("the dialog has no " + what + " button");
					button.PerformClick();
					break;
				}
				case "item":
				{
					var n = int.Parse(Need(rest));
					if (dialog.Items == null || n < 0 || n >= dialog.Items.Count)
						throw new ArgumentException("the dialog has no item " + n);
					dialog.ClickItem(n);
					break;
				}
				default:
					throw new ArgumentException("dialog positive|negative|neutral|item N");
			}
		}

		static void AnswerBluetoothRequest(Result result)
		{
			while (ActivityThread.AnswerExternal(i => i.Action == BluetoothAdapter.ActionRequestEnable, result, null))
			{
			}
		}

		static void Bluetooth(string state)
		{
			var on = state == "on";
			BluetoothAdapter.Instance.SetEnabled(on);
			if (on)
				AnswerBluetoothRequest(Result.Ok);
		}

		/// <summary>A preference of the settings screen: tapped, or given a value as its dialog would.</summary>
		static void Preference(string key, string value)
		{
			var fragment = Screen.Preferences ?? throw new ArgumentException("no settings screen is shown");
			var preference = fragment.FindPreference(key);
			if (preference == null || !Screen.IsShown(preference))
				throw new ArgumentException("the settings screen has no preference " + key);
			if (value != null)
			{
				if (!(preference is DialogPreference dialog))
					throw new ArgumentException(key + " takes no value");
				dialog.Enter(value);
			}
			else
				preference.PerformClick();
		}

		/// <summary>A file on the phone's external storage chosen in the document picker: it answers with the file's document uri.</summary>
		static void Pick(string path)
		{
			var storage = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/";
			var file = System.IO.Path.GetFullPath(path);
			if (!file.StartsWith(storage, StringComparison.Ordinal) || !System.IO.File.Exists(file))
				throw new ArgumentException(path + " is no file on the phone's external storage");
			var uri = Android.Net.Uri.Parse("content://com.android.externalstorage.documents/document/" + Uri.EscapeDataString("primary:" + file.Substring(storage.Length)));
			if (!ActivityThread.AnswerExternal(i => i.Action == Intent.ActionOpenDocument, Result.Ok, new Intent().SetData(uri)))
				throw new ArgumentException("no document picker is open");
		}

		/// <summary>The back key: a dialog, system request or action mode closes first, else the activity goes back.</summary>
		static void Back()
		{
			var dialog = Screen.TopDialog;
			if (dialog != null)
			{
				if (dialog.Cancelable)
					dialog.Cancel();
				return;
			}
			if (ActivityThread.PendingExternal.Count > 0)
			{
				var pending = ActivityThread.PendingExternal.Last();
				ActivityThread.AnswerExternal(i => i == pending, Result.Canceled, null);
				return;
			}
			if (ActionModeImpl.Current != null)
			{
				ActionModeImpl.Current.Finish();
				return;
			}
			ActivityThread.Top?.OnBackPressed();
		}

		/// <summary>A simulated gauge as a device the Bluetooth stand-in can connect to.</summary>
		sealed class RemoteGauge : IRemoteDevice
		{
			readonly SimulatedGauge _gauge;

			public RemoteGauge(SimulatedGauge gauge)
			{
				_gauge = gauge;
				_gauge.Dropped += () => Dropped?.Invoke();
			}

			public string Name => _gauge.Name;
			public string Address => _gauge.Address;
			public string Pin => _gauge.Pin;
			public bool IsOn => _gauge.IsOn;
			public bool Connect(Action<byte[]> send) => _gauge.Connect(send);
			public void Receive(byte[] data, int offset, int count) => _gauge.Receive(data, offset, count);
			public void Disconnect() => _gauge.Disconnect();
			public event Action Dropped;
		}
	}
}
