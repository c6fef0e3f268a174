// Stand-in for Android.OS: the main thread's looper and handlers (run by the phone), messages,
// bundles and parcels, the build version, external storage and the vibrator.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>A thread's message queue; the main looper is run by the phone between commands.</summary>
	public sealed class Looper : Java.Lang.Object
	{
		[ThreadStatic] static Looper _current;

		readonly List<(long Due, long Seq, Message Message)> _queue = new List<(long, long, Message)>();
		long _seq;

		Looper(Thread thread)
		{
			Thread = thread;
		}

		public Thread Thread { get; }

		public static Looper MainLooper { get; private set; }

		public static Looper MyLooper() => _current;

		/// <summary>Makes the calling thread the main thread.</summary>
		internal static void PrepareMainLooper() => MainLooper = _current = new Looper(Thread.CurrentThread);

		internal static long Now => System.Environment.TickCount64;

		internal void Enqueue(Message message, long due)
		{
			lock (_queue)
			{
				_queue.Add((due, _seq++, message));
				_queue.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
				Monitor.PulseAll(_queue);
			}
		}

		internal void Remove(Handler handler, Func<Message, bool> match)
		{
			lock (_queue)
				_queue.RemoveAll(e => e.Message.Target == handler && match(e.Message));
		}

		internal bool HasMessages(Handler handler, int what)
		{
			lock (_queue)
				return _queue.Exists(e => e.Message.Target == handler && e.Message.What == what);
		}

		/// <summary>Runs the messages that are due by the deadline, waiting for them until then.</summary>
		internal void RunUntil(long deadline)
		{
			while (true)
			{
				Message next = null;
				lock (_queue)
				{
					var now = Now;
					if (_queue.Count > 0 && _queue[0].Due <= now)
					{
						next = _queue[0].Message;
						_queue.RemoveAt(0);
					}
					else
					{
						if (now >= deadline)
							return;
						var wait = Math.Min(deadline, _queue.Count > 0 ? _queue[0].Due : deadline) - now;
						Monitor.Wait(_queue, (int)Math.Max(1, wait));
						continue;
					}
				}
				next.Target.DispatchMessage(next);
			}
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper _looper;

		public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
		{
		}

		public Handler(Looper looper)
		{
			_looper = looper ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()");
		}

		/// <summary>
		/// The handle and ownership are ignored and the handler is bound to the main looper,
		/// whereas in Mono.Android this constructor wraps an existing Java handler.
		/// </summary>
		public Handler(IntPtr handle, JniHandleOwnership transfer) : this(Looper.MainLooper)
		{
		}

		public Looper Looper => _looper;

		public virtual void HandleMessage(Message msg)
		{
		}

		internal void DispatchMessage(Message msg)
		{
			if (msg.Callback != null)
				msg.Callback();
			else
				HandleMessage(msg);
		}

		public Message ObtainMessage() => new Message { Target = this };
		public Message ObtainMessage(int what) => new Message { Target = this, What = what };
		public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { Target = this, What = what, Obj = obj };
		public Message ObtainMessage(int what, int arg1, int arg2) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2 };
		public Message ObtainMessage(int what, int arg1, int arg2, Java.Lang.Object obj) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2, Obj = obj };

		public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);

		public bool SendMessageDelayed(Message msg, long delayMillis)
		{
			msg.Target = this;
			_looper.Enqueue(msg, Looper.Now + delayMillis);
			// This always returns true; the Android handler returns false when its looper is
			// quitting.
			return true;
		}

		public bool Post(Action action) => PostDelayed(action, 0);

		public bool PostDelayed(Action action, long delayMillis) => SendMessageDelayed(new Message { Callback = action }, delayMillis);

		public void RemoveCallbacks(Action action) => _looper.Remove(this, m => m.Callback == action);

		public bool HasMessages(int what) => _looper.HasMessages(this, what);
	}

	public sealed class Message : Java.Lang.Object
	{
		public int What { get; set; }
		public int Arg1 { get; set; }
		public int Arg2 { get; set; }
		public Java.Lang.Object Obj { get; set; }
		public Bundle Data { get; set; } = new Bundle();
		public Handler Target { get; set; }
		internal Action Callback { get; set; }

		public void SendToTarget() => Target.SendMessage(this);
	}

	public interface IParcelable
	{
		int DescribeContents();
		void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
	}

	public interface IParcelableCreator
	{
		Java.Lang.Object CreateFromParcel(Parcel source);
		Java.Lang.Object[] NewArray(int size);
	}

	[Flags]
	public enum ParcelableWriteFlags
	{
		None = 0,
		ReturnValue = 1
	}

	/// <summary>A flat list of values written and read back in the same order.</summary>
	public sealed class Parcel : Java.Lang.Object
	{
		readonly List<object> _values = new List<object>();
		int _position;

		public void WriteByte(sbyte value) => _values.Add(value);
		public sbyte ReadByte() => (sbyte)_values[_position++];
		public void WriteInt(int value) => _values.Add(value);
		public int ReadInt() => (int)_values[_position++];
		public void WriteDouble(double value) => _values.Add(value);
		public double ReadDouble() => (double)_values[_position++];
		public void WriteValue(Java.Lang.Object value) => _values.Add(value);
		/// <summary>
		/// The class loader is ignored here.
		/// </summary>
		public Java.Lang.Object ReadValue(Java.Lang.ClassLoader loader) => (Java.Lang.Object)_values[_position++];
	}

	/// <summary>Saved state and extras: values by key.</summary>
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle other)
		{
			if (other != null)
				foreach (var value in other.Values)
					Values[value.Key] = value.Value;
		}

		public bool ContainsKey(string key) => Values.ContainsKey(key);

		internal T Get<T>(string key, T defValue) => Values.TryGetValue(key, out var value) && value is T typed ? typed : defValue;

		public void PutString(string key, string value) => Values[key] = value;
		public string GetString(string key) => Get<string>(key, null);
		public string GetString(string key, string defValue) => Get(key, defValue);
		public void PutInt(string key, int value) => Values[key] = value;
		public int GetInt(string key) => Get(key, 0);
		public int GetInt(string key, int defValue) => Get(key, defValue);
		public void PutBoolean(string key, bool value) => Values[key] = value;
		public bool GetBoolean(string key) => Get(key, false);
		public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
	}

	public enum BuildVersionCodes
	{
		Lollipop = 21,
		M = 23,
		N = 24,
		NMr1 = 25,
		O = 26,
		OMr1 = 27
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>The phone runs Android 8.1.</summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
		}
	}

	public static class Environment
	{
		/// <summary>The phone's external storage: a folder in its storage folder.</summary>
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(ActivityThread.StorageDir, "sdcard"));
	}

	public class Vibrator : Java.Lang.Object
	{

		/// <summary>
		/// Nothing vibrates in this stub, unlike Android, which runs the motor for the given time.
		/// </summary>
		public void Vibrate(long milliseconds)
		{
		}

		public void Vibrate(VibrationEffect effect)
		{
		}

		public void Cancel()
		{
		}
	}

	public sealed class VibrationEffect : Java.Lang.Object
	{
		public const int DefaultAmplitude = -1;

		/// <summary>
		/// Both arguments are ignored here; Android throws IllegalArgumentException for a
		/// non-positive time or an amplitude outside the allowed range.
		/// </summary>
		public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect();
	}
}

namespace Java.Lang
{
	public class ClassLoader : Object
	{
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; }

		/// <summary>
		/// Path gives the full path here, while Java's getPath gives the path as it was passed in.
		/// </summary>
		public string Path => AbsolutePath;

		public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
	}
}
