/*
 * Holds application-wide state shared by the activities in static fields: the measurement service,
 * the current B-scan and the current measurement data. InitService creates the service with a
 * handler bound to the main activity. DisposeService disposes and clears it, and does nothing when
 * there is no service.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using A1207Shared;
using GaugeMonitor.Classes;

namespace GaugeMonitor
{
	[Application(AllowBackup = false)]
	public class MainApplication : CoreLibrary.Application
	{
		public static MeasureService Service;
		public static MeasureBscan CurrentBscan;
		public static MeasureData CurrentData;
		
		public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}


		public static bool HasService
		{
			get { return Service != null; }
		}

		public static bool IsServiceConnected
		{
			get { return HasService && Service.State == MeasureServiceState.Connected; }
		}

		public static void InitService(MainActivity context)
		{
			Service = new AndroidMeasureService(new MeasureHandler(context));
		}

		public static void DisposeService()
		{
			if (HasService)
			{
				Service.Dispose();
				Service = null;
			}
		}
	}
}
