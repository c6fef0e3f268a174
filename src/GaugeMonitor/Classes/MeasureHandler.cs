/*
 * Applies messages posted by AndroidMeasureService on the looper thread this Handler was created
 * on, updating MainActivity, the stored connected-device setting and the measuring service. Read
 * packets go to calibration processing and the display. A failure or lost connection clears the
 * stored address and returns to the Connectivity tab. A device message stores the address and
 * pushes the current mode, unit, material speed and gain to the service.
 */
using Android.Content;
using Android.OS;
using Android.Widget;

using A1207Shared;

using CoreLibrary;
using CoreLibrary.Utils;

using GaugeMonitor.Utils;

using Java.Lang;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Classes
{
    public class MeasureHandler : Handler
    {
        public MeasureHandler(MainActivity activity)
        {
            _activity = activity;
        }

        public override void HandleMessage(Message msg)
        {
            switch (msg.What)
            {
                case MESSAGE_READ:
                    // Obj is the byte array passed by HandleFullPacketReceived.
                    var packet = Packet.CreateFromBytes((byte[])msg.Obj);
                    if (MainApplication.HasService)
                        MainApplication.Service.ProcessCalibrationState(packet);
                    _activity.UpdateParameters(packet);
                    break;
                case MESSAGE_TOAST_FAILED:
                    Toast.MakeText(_activity, Resource.String.text_connect_failed, ToastLength.Short).Show();
                    // An empty string records that no device is connected.
                    Settings.SetString(AppSettings.SET_CONNECTED_DEVICE, "");
                    _activity.SelectTab(Page.Connectivity);
                    _activity.HideLoading();
                    break;
                case MESSAGE_TOAST_LOST:
                    Log.Debug(_activity.GetText(Resource.String.ConnectionLost));
                    Settings.SetString(AppSettings.SET_CONNECTED_DEVICE, "");
                    _activity.SelectTab(Page.Connectivity);
                    break;
                case MESSAGE_DEVICE:
                    // Obj is the address string from BeforeCommunicate.
                    var address = (string)msg.Obj;
                    Log.Debug(_activity.GetText(Resource.String.ConnectedTo) + ": " + address);
                    Settings.SetString(AppSettings.SET_CONNECTED_DEVICE, address);
                    if (_activity.CurrentTab == Page.Connectivity)
                        _activity.UpdateConnectivityList();
                    _activity.HideLoading();
                    if (MainApplication.HasService)
                    {
                        var service = MainApplication.Service;
                        // Manual mode sends 1 and any other mode 0. For the unit, inch sends 0 and
                        // anything else 1.
                        service.SetSel((byte)(AppSettings.Mode == TactMode.Manual ? 1 : 0));
                        service.SetMetric((byte)(EVROLIN.AppSettings.Unit == EVROLIN.MeasureUnit.Inch ? 0 : 1));
                        service.SetSpeed((short)EVROLIN.AppSettings.Material.Value);
                        service.SetGain((sbyte)(AppSettings.Gain));
                    }
                    break;
                case MESSAGE_TOAST:
                    // The toast text comes from the message Bundle under EXTRA_BT_MSG_TOAST.
                    Toast.MakeText(_activity, msg.Data.GetString(AppSettings.EXTRA_BT_MSG_TOAST), ToastLength.Short).Show();
                    break;
            }
            base.HandleMessage(msg);
        }

        public const int MESSAGE_TOAST = 0;
        /// <summary>
        /// No case handles MESSAGE_WRITE, so it only reaches base.HandleMessage.
        /// </summary>
        public const int MESSAGE_WRITE = 1;
        public const int MESSAGE_READ = 2;
        public const int MESSAGE_TOAST_FAILED = 3;
        public const int MESSAGE_TOAST_LOST = 4;
        public const int MESSAGE_DEVICE = 5;

        private readonly MainActivity _activity;
    }
}
