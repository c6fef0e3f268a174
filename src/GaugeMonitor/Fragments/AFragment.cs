/*
 * A base fragment holds the measurement state shared by the gauge screens. Init reloads unit,
 * mode, algorithm, strobe mode, debug flag and freeze state from settings, rearranges the view,
 * and ends in AfterInit, which subclasses extend. Incoming packets pass through Measure, which
 * drops them while frozen or detached, into the MeasureTick override. Subclasses push each
 * estimator result through PostprocessResult into a seven-slot window. Thickness and IsThicknessOk
 * read that window, and SaveCell stores the packet with them into the shared measure data.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using A1207Shared;
using A1207Shared.Algorithms;
using A1207Shared.Utils;
using CoreLibrary;
using CoreLibrary.Utils;
using GaugeMonitor.Controls;
using GaugeMonitor.Utils;
using EVROLIN;
using EVROLIN.Utils;
using Orientation = Android.Content.Res.Orientation;

namespace GaugeMonitor.Fragments
{
    public abstract class AFragment : CoreLibrary.Fragment
    {
        #region Fields

        /// <summary>
        /// Measure and SaveCell check this. InternalSetMeasure persists it, and Init reads it back
        /// with the current value as the fallback.
        /// </summary>
        public bool MeasureEnabled { get; set; } = true;
        /// <summary>
        /// Holds the last packet given to MeasureTick. In debug mode it holds the packet loaded
        /// from the file named in settings.
        /// </summary>
        protected Packet Packet;
        protected MeasureUnit CurrentUnit;
        protected TactMode CurrentMode;
        protected AlgorithmType CurrentAlgorithm;
        protected StrobeMode CurrentStrobeMode;

        protected bool IsDebug;

        private Vibrator _vibrator;
        /// <summary>
        /// A window of the last seven results, allocated in OnCreate, with the newest at index 0. A
        /// failed result is stored as -1.
        /// </summary>
        private double[] _thicknessData;
        protected Vibrator Vibrator
        {
            get
            {
                // The system service is looked up on first use and reused afterwards. This needs
                // an attached Activity.
                return _vibrator ?? (_vibrator = (Vibrator)Activity.GetSystemService(Context.VibratorService));
            }
        }

        protected bool IsThicknessOk
        {
            get
            {
                // One failed result makes the window invalid until the -1 is no longer in it. For
                // example, with six good readings and one -1, this returns false.
                foreach (var thickness in _thicknessData)
                {
                    if (thickness < 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        protected double Thickness
        {
            // Takes the median over all seven slots, so a single outlying reading does not move
            // the displayed value.
            get { return _thicknessData.Median(); }
        }

        #endregion

        #region Data

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _thicknessData = new double[7];
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Only the visible page initializes here. Other pages get Init when they are switched
            // to.
            if (UserVisibleHint)
            {
                Init();
            }
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnStop()
        {
            // Stops any vibration still running once the fragment is no longer visible.
            Vibrator.Cancel();
            base.OnStop();
        }

        public void Init()
        {
            // Any Bluetooth discovery still in progress is cancelled each time a screen
            // initializes.
            Helper.CancelBluetoothDiscovering();

            MeasureEnabled = Settings.GetBoolean(GaugeMonitor.Utils.AppSettings.SET_MEASURE_ENABLED, MeasureEnabled);
            IsDebug = A1207Shared.AppSettings.IsDebugEnabled;
            CurrentUnit = EVROLIN.AppSettings.Unit;
            CurrentMode = A1207Shared.AppSettings.Mode;
            CurrentAlgorithm = A1207Shared.AppSettings.Algorithm;
            CurrentStrobeMode = A1207Shared.AppSettings.StrobeMode;
            if (IsDebug)
            {
                // In debug mode a recorded packet file replaces live data and the mode is forced
                // to Manual. If the path is empty or missing, Packet keeps its previous value.
                var path = Settings.GetString(A1207Shared.AppSettings.PREF_DEBUG_DATA, "");
                if (!String.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var bin = System.IO.File.ReadAllBytes(path);
                    Packet = Packet.CreateFromBytes(bin);
                    CurrentMode = TactMode.Manual;
                }
            }
            else
            {
                Packet = null;
            }

            if (View != null)
            {
                // In landscape the applets panel is removed and re-inserted first (LeftHand) or
                // last (RightHand). For any other layout value it is not re-added.
                if (Resources.Configuration.Orientation == Orientation.Landscape)
                {
                    var applets = View.FindViewById<ViewGroup>(Resource.Id.Applets);
                    if (applets != null)
                    {
                        (View as ViewGroup)?.RemoveView(applets);
                        switch (A1207Shared.AppSettings.AppletLayout)
                        {
                            case LayoutPosition.LeftHand:
                                (View as ViewGroup)?.AddView(applets, 0);
                                break;
                            case LayoutPosition.RightHand:
                                (View as ViewGroup)?.AddView(applets, -1);
                                break;
                        }
                    }
                }
                var ascanValue = View.FindViewById<TextView>(Resource.Id.field_ascan_value);
                if (ascanValue != null)
                {
                    // Init runs again after each mode or unit toggle. Removing the handler first
                    // keeps it from being attached twice.
                    ascanValue.LongClick -= AscanValueOnLongClick;
                    ascanValue.LongClick += AscanValueOnLongClick;
                }

                var pager = View.RootView.FindViewById<CustomViewPager>(Resource.Id.pager);

                // The pager is looked up from the root view. Swiping is switched back on here for
                // every page except the A-scan and B-scan ones.
                if (!(this is AscanFragment) && !(this is BscanFragment))
                {
                    pager.DisableSwipe = false;
                }
            }

            // AfterInit runs last so that overrides see the values just loaded.
            AfterInit();
        }

        public virtual void MeasureStart()
        {
            MeasureEnabled = true;
            InternalSetMeasure();
        }

        public virtual void MeasureStop()
        {
            MeasureEnabled = false;
            InternalSetMeasure();
        }

        public virtual void MeasureToggle()
        {
            MeasureEnabled = !MeasureEnabled;
            InternalSetMeasure();
        }

        public void Measure(Packet packet)
        {
            // Packets are ignored while measurement is frozen, or while the fragment has no
            // Activity or View to draw into.
            if (!MeasureEnabled) return;
            if (Activity == null || View == null) return;
            MeasureTick(packet);
        }

        public void PerformVibrate()
        {
            if (BuildHelper.IsAtLeastAPI26())
            {
                // A 10 ms tick at the default amplitude. Older APIs only take a duration.
                Vibrator.Vibrate(VibrationEffect.CreateOneShot(EVROLIN.Const.DEFAULT_VIBRATE_TIME, VibrationEffect.DefaultAmplitude));
            }
            else
            {
                Vibrator.Vibrate(EVROLIN.Const.DEFAULT_VIBRATE_TIME);
            }
        }

        public void ToggleMode()
        {
            if (IsDebug) return;
            // Does nothing in debug mode. The next mode is saved first, so the Init at the end
            // reads it back. A connected service gets selector 1 for Manual and 0 otherwise, and
            // it receives the stored gain only in Manual mode.
            var mode = CurrentMode.NextValue();
            A1207Shared.AppSettings.Mode = mode;
            if (MainApplication.IsServiceConnected)
            {
                var service = MainApplication.Service;
                service.SetSel((byte)(mode == TactMode.Manual ? 1 : 0));
                if (mode == TactMode.Manual)
                    service.SetGain((sbyte)A1207Shared.AppSettings.Gain);
            }
            Init();
        }

        public void ToggleUnit()
        {
            var unit = CurrentUnit.NextValue();
            EVROLIN.AppSettings.Unit = unit;
            if (MainApplication.IsServiceConnected)
            {
                // The device is sent 0 for Inch and 1 for any other unit.
                MainApplication.Service.SetMetric((byte)(unit == MeasureUnit.Inch ? 0 : 1));
            }
            Init();
        }

        #endregion

        #region Overrides

        protected virtual void AfterInit()
        {
            if (View != null)
            {
                View.InitMeasureUnit(CurrentUnit);
                View.InitTactMode(CurrentMode, IsDebug);
                View.InitFreezeIcon(MeasureEnabled);
            }

            // In debug mode the loaded file packet is measured immediately, so the screen shows it
            // without a connection.
            if (IsDebug && Packet != null)
            {
                Measure(Packet);
            }
        }

        #endregion

        #region Protected members

        protected void InternalSetMeasure()
        {
            Settings.SetBoolean(GaugeMonitor.Utils.AppSettings.SET_MEASURE_ENABLED, MeasureEnabled);
        }

        protected void SaveCell(Packet packet, string attachment = null)
        {
            // Nothing is stored in debug mode, while frozen, or without a packet.
            if (IsDebug || !MeasureEnabled || packet == null) return;

            // CurrentData is passed by ref, so MeasureHelper may replace the shared object itself.
            MeasureHelper.SaveCell(ref MainApplication.CurrentData, packet, Thickness, IsThicknessOk, attachment);
        }

        protected void PostprocessResult(EstimatorResult res)
        {
            // ShiftRight's result is reassigned, and slot 0 then takes the newest value. A failed
            // estimate writes -1, which IsThicknessOk treats as invalid.
            _thicknessData = _thicknessData.ShiftRight();
            _thicknessData[0] = res.IsOk ? res.Thickness : -1;
        }

        protected virtual void MeasureTick(Packet packet)
        {
            Packet = packet;
        }

        #endregion

        private void AscanValueOnLongClick(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            // The long click on the value field toggles freeze and redraws the freeze icon. It
            // does nothing in debug mode.
            if (IsDebug) return;

            MeasureToggle();
            View.InitFreezeIcon(MeasureEnabled);
        }
    }
}
