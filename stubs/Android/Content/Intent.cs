// Stand-in for Android.Content's intents, intent filters, broadcast receivers and pending intents.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
		ClearTop = 0x04000000
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
		public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
		public const string CategoryOpenable = "android.intent.category.OPENABLE";

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; set; }

		internal Type Component { get; set; }

		public ActivityFlags Flags { get; set; }

		public string Type { get; private set; }

		public Net.Uri Data { get; set; }

		public ICollection<string> Categories { get; } = new List<string>();

		internal Bundle ExtrasBundle { get; } = new Bundle();

		public Bundle Extras => ExtrasBundle.Values.Count > 0 ? new Bundle(ExtrasBundle) : null;

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddCategory(string category)
		{
			Categories.Add(category);
			return this;
		}

		public Intent SetType(string type)
		{
			// Android's setType also clears data set by setData, and setData clears the type; here
			// each setter leaves the other value as it was.
			Type = type;
			return this;
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent SetData(Net.Uri data)
		{
			Data = data;
			return this;
		}

		Intent Put(string name, object value)
		{
			ExtrasBundle.Values[name] = value;
			return this;
		}

		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, long value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, double value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);

		public string GetStringExtra(string name) => ExtrasBundle.Get<string>(name, null);
		public int GetIntExtra(string name, int defaultValue) => ExtrasBundle.Get(name, defaultValue);
		public Java.Lang.Object GetParcelableExtra(string name) => ExtrasBundle.Get<object>(name, null) as Java.Lang.Object;
		public IParcelable[] GetParcelableArrayExtra(string name) => ExtrasBundle.Get<IParcelable[]>(name, null);
	}

	public class IntentFilter : Java.Lang.Object
	{
		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			AddAction(action);
		}

		internal List<string> Actions { get; } = new List<string>();
		internal List<string> Categories { get; } = new List<string>();
		internal List<string> DataTypes { get; } = new List<string>();

		/// <summary>
		/// Android skips an action or category the filter already holds; these lists keep
		/// duplicates.
		/// </summary>
		public void AddAction(string action) => Actions.Add(action);

		public void AddCategory(string category) => Categories.Add(category);

		/// <summary>
		/// Android throws MalformedMimeTypeException for a type without '/'; this stub stores any
		/// text.
		/// </summary>
		public void AddDataType(string type) => DataTypes.Add(type);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	/// <summary>An intent names an activity that no app registers.</summary>
	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}

namespace Android.App
{
	using Android.Content;

	/// <summary>An intent to start an activity later on the app's behalf (NFC foreground dispatch).</summary>
	public sealed class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent { get; private set; }

		/// <summary>
		/// Context, request code and flags are ignored, and each call gives a new object, whereas
		/// Android with UpdateCurrent returns the matching existing one with its extras updated.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
			new PendingIntent { Intent = intent };
	}

	[Flags]
	public enum PendingIntentFlags
	{
		None = 0,
		UpdateCurrent = 0x08000000
	}
}

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object
	{
		readonly string _text;

		Uri(string text)
		{
			_text = text;
		}

		public static Uri Parse(string text) => new Uri(text);

		/// <summary>The encoded path: what follows the scheme and authority of a hierarchical uri.</summary>
		string EncodedPath
		{
			get
			{
				var start = _text.IndexOf("://", StringComparison.Ordinal);
				var slash = start < 0 ? 0 : _text.IndexOf('/', start + 3);
				return slash < 0 ? "" : _text.Substring(slash);
			}
		}

		/// <summary>The decoded path: for a content uri, its own path, not a file's.</summary>
		public string Path => System.Uri.UnescapeDataString(EncodedPath);

		/// <summary>The decoded segments of the path: an escaped '/' stays inside its segment.</summary>
		internal IList<string> PathSegments => EncodedPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(System.Uri.UnescapeDataString).ToList();

		public override string ToString() => _text;
	}
}
