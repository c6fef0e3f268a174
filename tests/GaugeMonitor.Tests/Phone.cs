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
}
