// Stand-in for Android.Nfc: the phone's NFC adapter, foreground dispatch, and NDEF messages. The
// phone holds a tag to it (`nfc PAYLOAD`): the NDEF_DISCOVERED intent goes to the activity that
// asked for foreground dispatch, or else to the activity whose intent filter matches.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Nfc
{
	public sealed class NfcAdapter : Java.Lang.Object
	{
		public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
		public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";

		static readonly NfcAdapter Instance = new NfcAdapter();

		(Activity Activity, PendingIntent Intent, IntentFilter[] Filters)? _foreground;

		/// <summary>
		/// Always the one shared adapter, where Android returns null on a device without NFC.
		/// </summary>
		public static NfcAdapter GetDefaultAdapter(Context context) => Instance;

		internal static void Reset() => Instance._foreground = null;

		/// <summary>
		/// Always true here, while Android reports whether the user has switched NFC on.
		/// </summary>
		public bool IsEnabled => true;

		/// <summary>
		/// The tech lists are ignored, and a later call replaces the earlier activity's dispatch.
		/// </summary>
		public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists) =>
			_foreground = (activity, intent, filters);

		public void DisableForegroundDispatch(Activity activity)
		{
			if (_foreground?.Activity == activity)
				_foreground = null;
		}

		/// <summary>A tag with one NDEF record of that MIME type and payload is held to the phone.</summary>
		internal static void Discover(string mimeType, byte[] payload)
		{
			var message = new NdefMessage(new[] { new NdefRecord(mimeType, payload) });
			var foreground = Instance._foreground;
			if (foreground.HasValue && foreground.Value.Filters.Any(f => f.Actions.Contains(ActionNdefDiscovered) && f.DataTypes.Contains(mimeType)))
			{
				var intent = new Intent(foreground.Value.Intent.Intent.Action) { Component = foreground.Value.Intent.Intent.Component };
				intent.SetFlags(foreground.Value.Intent.Intent.Flags);
				Fill(intent, mimeType, message);
				ActivityThread.StartActivity(intent, null, -1, null);
				return;
			}
			var target = ActivityThread.AppAssembly?.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>()
				.Any(f => f.Actions.Contains(ActionNdefDiscovered) && f.DataMimeType == mimeType));
			if (target == null)
				return;
			var launch = new Intent(ActionNdefDiscovered) { Component = target };
			Fill(launch, mimeType, message);
			ActivityThread.StartActivity(launch, null, -1, null);
		}

		static void Fill(Intent intent, string mimeType, NdefMessage message)
		{
			intent.Action = ActionNdefDiscovered;
			intent.SetType(mimeType);
			intent.PutExtra(ExtraNdefMessages, new IParcelable[] { message });
		}
	}

	public sealed class NdefMessage : Java.Lang.Object, IParcelable
	{
		readonly NdefRecord[] _records;

		public NdefMessage(NdefRecord[] records)
		{
			_records = records;
		}

		public NdefRecord[] GetRecords() => _records;

		public int DescribeContents() => 0;

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
		}
	}

	public sealed class NdefRecord : Java.Lang.Object
	{
		readonly byte[] _payload;

		internal NdefRecord(string mimeType, byte[] payload)
		{
			MimeType = mimeType;
			_payload = payload;
		}

		public string MimeType { get; }

		public byte[] GetPayload() => _payload;

	}
}
