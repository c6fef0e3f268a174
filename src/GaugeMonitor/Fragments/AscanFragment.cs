/*
 * Shows each measurement packet as an A-scan plot and lets the user pan and zoom the plot, move
 * and resize strobes, and change gain with touch gestures and repeat buttons. MeasureTick takes
 * each packet, updates the axis limits, and computes a result. In Auto mode the device algorithm
 * supplies the result; in Manual mode it comes from the strobe settings. It then posts the curve,
 * the markers and the text fields to the UI thread. Two values decide what a touch or button press
 * acts on: Mode (None, Strobe or Plot, picked through the mode group) and CurrentMode (Auto or
 * Manual). Every edit raises DataChanged. Its handler runs Measure again on the last packet when
 * live measuring is off or debug is on, so the screen follows edits without new data. OnCreateView
 * must run before AfterInit, because AfterInit reads the views and the algorithm list that
 * OnCreateView creates.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using A1207Shared;
using A1207Shared.Algorithms;
using A1207Shared.Utils;
using CoreLibrary;
using CoreLibrary.Utils;
using GaugeMonitor.Adapters;
using GaugeMonitor.Controls;
using GaugeMonitor.Utils;
using Debug = System.Diagnostics.Debug;
using EventArgs = System.EventArgs;
using EVROLIN;
using EVROLIN.Utils;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Xamarin.Android;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using DialogInterface = Android.Content.IDialogInterface;
using MathHelper = A1207Shared.Utils.MathHelper;
using Switch = Android.Widget.Switch;
using AppSettings = GaugeMonitor.Utils.AppSettings;
using FileHelper = GaugeMonitor.Utils.FileHelper;

namespace GaugeMonitor.Fragments
{
	/// <summary>
	/// Relies on inherited state such as CurrentMode, CurrentUnit, CurrentAlgorithm,
	/// CurrentStrobeMode and Packet. The handlers that change strobes, units, zoom or the algorithm
	/// finish with CallEventDataChanged so the shown result is computed again.
	/// </summary>
	public class AscanFragment : AFragment
	{
		/// <summary>
		/// The hardware gain changes by this amount for each up or down press in Plot mode. It
		/// applies only in Manual mode, and the press acceleration does not scale it.
		/// </summary>
		protected const int GAIN_STEP = 1;
		/// <summary>
		/// The arrow and plus/minus handlers all derive their step the same way. A single press
		/// gives 0.1. While a button is held, each repeat tick adds 0.3, and the step is capped at
		/// 5. For example, 4 ticks give 0.1 + 1.2 = 1.3, and 17 ticks give 5.2, which is clamped to
		/// 5.
		/// </summary>
		protected const double ASCAN_STEP = 0.1;
		protected const double ASCAN_STEP_ACCELERATION = 0.3;
		protected const double ASCAN_STEP_MAX = 5;
		protected AndroidAscanPlot Plot;
		/// <summary>
		/// Decides what gestures and buttons act on. Strobe moves the strobes, Plot pans and zooms
		/// the plot, and None leaves both alone. Only HandleAppletModeChanged sets it.
		/// </summary>
		protected AscanMode Mode;


		/// <summary>
		/// OnCreateView replaces this list with two entries. _selectedAlgorithmIndex and the index
		/// returned by the algorithm dialog both refer to positions in this list.
		/// </summary>
		private IList<AlgorithmAdapterItem> _algorithms = new List<AlgorithmAdapterItem>();
        private StateButtonsGroup _modeGroup;
        private TextView _counterField;
        private TextView _deviceResultField;
        private TextView _gainField;
        private ImageView _methodIcon;
        private ImageView _contactIcon;
        private ImageButton _algorithmBtn;
        private StateButton _strobeBtn;
        private StateButton _plotBtn;
        /// <summary>
        /// Read from settings in AfterInit as an absolute value and passed as AcfPeakInterval in
        /// manual estimation.
        /// </summary>
        private int _acfSearchInterval;
        /// <summary>
        /// Position in _algorithms whose Type equals CurrentAlgorithm. It falls back to 0 when no
        /// entry matches.
        /// </summary>
        private int _selectedAlgorithmIndex;
        private AlgorithmAdapter _adapterAlgorithms;
        private GestureDetector _plotGestureDetector;

        /// <summary>
        /// Raised after any user edit. DebugOnDataChanged, subscribed in OnCreateView, uses it to
        /// measure the stored packet again.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// Only finds views and wires handlers here. Setup that depends on mode, settings or the
        /// current algorithm waits for AfterInit, once the view exists.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.ascan_view, container, false);

            Plot = rootView.FindViewById<AndroidAscanPlot>(Resource.Id.ascan_plot);
            // Raw touches on the plot go to _plotGestureDetector, which turns them into taps,
            // double taps, long presses and scrolls.
            Plot.Touch += PlotOnTouch;

            var btnPlus = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_plus);
            var btnMinus = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_minus);
            var btnLeft = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_left);
            var btnRight = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_right);
            var btnDown = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_down);
            var btnUp = rootView.FindViewById<RepeatImageButton>(Resource.Id.btn_up);
            var btnEnter = rootView.FindViewById<ImageButton>(Resource.Id.btn_enter);

            btnPlus.Click += BtnPlusOnClick;
            btnMinus.Click += BtnMinusOnClick;
            btnLeft.Click += BtnLeftOnClick;
            btnRight.Click += BtnRightOnClick;
            btnDown.Click += BtnDownOnClick;
            btnUp.Click += BtnUpOnClick;
            btnEnter.Click += BtnEnterOnClick;

            _modeGroup = rootView.FindViewById<StateButtonsGroup>(Resource.Id.mode_group);

            _gainField = rootView.FindViewById<TextView>(Resource.Id.units_gain);
            _methodIcon = rootView.FindViewById<ImageView>(Resource.Id.method_icon);
            _counterField = rootView.FindViewById<TextView>(Resource.Id.counter);
            _deviceResultField = rootView.FindViewById<TextView>(Resource.Id.device_result);
            _contactIcon = rootView.FindViewById<ImageView>(Resource.Id.contact_icon);

            ImageView modeText = rootView.FindViewById<ImageView>(Resource.Id.displayed_mode);
            modeText.LongClick += ModeBtnOnLongClick;

            ImageView unitText = rootView.FindViewById<ImageView>(Resource.Id.displayed_units);
            unitText.LongClick += UnitBtnOnLongClick;

            var gainBlock = rootView.FindViewById<ViewGroup>(Resource.Id.block_gain);
            gainBlock.LongClick += GainBlockOnLongClick;

            _algorithmBtn = rootView.FindViewById<ImageButton>(Resource.Id.algorithms_button);
            _algorithmBtn.Click += AlgorithmBtnOnClick;
            
            _strobeBtn = rootView.FindViewById<StateButton>(Resource.Id.radio_strobes);
            _strobeBtn.LongClick += StrobeBtnOnLongClick;
            _strobeBtn.StateChanging += StrobeBtnOnStateChanging;

            _plotBtn = rootView.FindViewById<StateButton>(Resource.Id.radio_plot);
            _plotBtn.StateChanging += PlotBtnOnStateChanging;

            // With this subscription in place, every handler below that calls CallEventDataChanged
            // also measures the stored packet again while live measuring is off.
            DataChanged += DebugOnDataChanged;

            // algorithm popup

            _algorithms = new List<AlgorithmAdapterItem>
            {
                new AlgorithmAdapterItem {Type = AlgorithmType.ACF, DrawableId = Resource.Drawable.ic_denim_01, CheckedDrawableId = Resource.Drawable.ic_gold_01},
                new AlgorithmAdapterItem {Type = AlgorithmType.MLVL, DrawableId = Resource.Drawable.ic_denim_05, CheckedDrawableId = Resource.Drawable.ic_denim_04}
            };
            // The adapter is built over the same list, so the position the dialog reports maps
            // directly to an _algorithms index.
            _adapterAlgorithms = new AlgorithmAdapter(Activity, _algorithms);

            // gesture detector for Plot view

            _plotGestureDetector = new GestureDetector(Activity, new AscanPlotGestures(this));

            return rootView;
        }

        /// <summary>
        /// Converts plot gestures from screen coordinates into data coordinates and applies them to
        /// the plot or the strobes. It depends on the fragment's Mode and CurrentMode.
        /// </summary>
        internal class AscanPlotGestures : GestureDetector.SimpleOnGestureListener
        {
            private readonly AscanFragment _fragment;
            /// <summary>
            /// Set in OnDown and replaced at the end of every OnScroll. Each scroll delta is
            /// therefore measured from the previous event, not from where the gesture started.
            /// </summary>
            private ScreenPoint[] _previousTouchPoints;
            private DataPoint _current;
            private DataPoint _previous;
            private double _centerX;
            private double _centerY;

            public AscanPlotGestures(AscanFragment fragment)
            {
                _fragment = fragment;
            }

            public override bool OnDown(MotionEvent e)
            {
                // Stores the starting touch points so the first OnScroll has a reference to
                // compute a delta from.
                _previousTouchPoints = e.GetTouchPoints(_fragment.Plot.Scale);
                return base.OnDown(e);
            }

            public override bool OnSingleTapConfirmed(MotionEvent e)
            {
                var pos = e.ToTouchEventArgs(_fragment.Plot.Scale).Position;
                // InverseTransform converts the screen position into a data point, with X on the
                // thickness axis and Y on the amplitude axis.
                _current = _fragment.Plot.XAxis.InverseTransform(pos.X, pos.Y, _fragment.Plot.YAxis);
                _centerX = _current.X;
                _centerY = _current.Y;
                // Strobe positions are kept in millimetres, so an X value read in inches is
                // converted first. Y is amplitude and is never converted.
                if (_fragment.CurrentUnit == MeasureUnit.Inch)
                {
                    _centerX = _centerX.InchToMm(); // convert local
                }
                // A tap moves the strobe only for a manual strobe edit. DataChanged is raised in
                // every case.
                if (_fragment.CurrentMode == TactMode.Manual && _fragment.Mode == AscanMode.Strobe)
                {
                    _fragment.Plot.PanStrobeAt(_centerX, _centerY);
                }

                _fragment.CallEventDataChanged();

                return base.OnSingleTapConfirmed(e);
            }

            public override bool OnDoubleTap(MotionEvent e)
            {
                var pos = e.ToTouchEventArgs(_fragment.Plot.Scale).Position;
                _current = _fragment.Plot.XAxis.InverseTransform(pos.X, pos.Y, _fragment.Plot.YAxis);
                _centerX = _current.X;
                _centerY = _current.Y;
                if (_fragment.CurrentUnit == MeasureUnit.Inch)
                {
                    _centerX = _centerX.InchToMm(); // convert local
                }

                // In Plot mode a double tap resets the software gain. In manual Strobe mode it
                // selects the strobe under the finger; FindStrobe returns a negative index when no
                // strobe is hit.
                if (_fragment.Mode == AscanMode.Plot)
                {
                    _fragment.Plot.SoftwareGain = 0;
                    _fragment.UpdateGainText();
                }
                else if (_fragment.Mode == AscanMode.Strobe && _fragment.CurrentMode == TactMode.Manual)
                {
                    int strobeIndex = _fragment.Plot.FindStrobe(_centerX, _centerY);
                    if (strobeIndex >= 0)
                    {
                        _fragment.SelectStrobe(strobeIndex);
                    }
                }

                return base.OnDoubleTap(e);
            }

            public override void OnLongPress(MotionEvent e)
            {
                // A long press resets the software gain only in Plot mode and does nothing in the
                // other modes.
                if (_fragment.Mode == AscanMode.Plot)
                {
                    _fragment.Plot.SoftwareGain = 0;
                    _fragment.UpdateGainText();
                }
                base.OnLongPress(e);
            }

            /// <summary>
            /// One finger pans the plot or drags a strobe. Two or more fingers zoom using the
            /// horizontal pinch scale.
            /// </summary>
            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                var touchPoints = e2.GetTouchPoints(_fragment.Plot.Scale);
                // Any event with more than one pointer counts as a pinch.
                var pinching = touchPoints.Length > 1;
                var args = new OxyTouchEventArgs(touchPoints, _previousTouchPoints);
                var current = args.Position;
                // Rebuilds the previous screen position as the current one minus the translation
                // since the last event. Both positions are then mapped to data coordinates for the
                // gain and strobe deltas.
                var previous = current - args.DeltaTranslation;
                _previous = _fragment.Plot.XAxis.InverseTransform(previous.X, previous.Y, _fragment.Plot.YAxis);
                _current = _fragment.Plot.XAxis.InverseTransform(current.X, current.Y, _fragment.Plot.YAxis);

                if (_fragment.Mode == AscanMode.Plot)
                {
                    if (!pinching)
                    {
                        // Pan works in screen coordinates, while the gain check below uses the
                        // data-space Y values.
                        _fragment.Plot.Pan(previous, current);
                        if (Math.Abs(_current.Y - _previous.Y) > 0.1f && _previous.Y > 0 && _current.Y > 0 &&
                            _previous.Y <= 100 && _current.Y <= 100)
                        {
                            // Dragging vertically in plot mode also adjusts software gain by the
                            // amplitude ratio in decibels, 20*log10(current/previous). For
                            // example, dragging a point from 50 to 100 percent adds about 6 dB.
                            // The guards keep the ratio finite and positive: both values must be
                            // above zero and within 0..100, and the change over 0.1 so
                            // jitter does not drift the gain.
                            _fragment.Plot.SoftwareGain += (float)(20 * Math.Log10(_current.Y / _previous.Y));
                            _fragment.UpdateGainText();
                        }
                    }
                    else
                    {
                        // Zooms only the X axis, using the horizontal pinch factor and centred on
                        // the finger's X in data units. The vertical pinch factor is ignored.
                        _fragment.Plot.ZoomAt(args.DeltaScale.X, _current.X);
                    }
                }
                else if (_fragment.Mode == AscanMode.Strobe)
                {
                    if (!pinching)
                    {
                        // The strobe moves by the data-space difference between this event and the
                        // last one. X is converted to millimetres to match the strobe storage.
                        double strobeDX = _current.X - _previous.X;
                        double strobeDY = _current.Y - _previous.Y;
                        if (_fragment.CurrentUnit == MeasureUnit.Inch)
                        {
                            strobeDX = strobeDX.InchToMm(); // convert local
                        }
                        // Dragging a strobe needs Manual mode. Pinch resizing below has no
                        // CurrentMode check.
                        if (_fragment.CurrentMode == TactMode.Manual)
                        {
                            _fragment.Plot.PanStrobe(strobeDX, strobeDY);
                        }
                    }
                    else
                    {
                        _fragment.Plot.ZoomStrobeAt(args.DeltaScale.X);
                    }
                }
                
                // Stores the points so the next OnScroll computes its delta from this event.
                _previousTouchPoints = touchPoints;

                _fragment.CallEventDataChanged();
                return base.OnScroll(e1, e2, distanceX, distanceY);
            }
        }

        /* Events */

        protected override void AfterInit()
        {
            // Returns early, without calling base.AfterInit, when the view has not been created
            // yet.
            if (View == null)
            {
                return;
            }

            // fill data
            _acfSearchInterval = Math.Abs(Settings.GetStringAsInteger(AppSettings.PREF_ACF_PEAK_INTERVAL, A1207Shared.Const.DEFAULT_ACF_PEAK_INTERVAL));

            // correct selectedIndex

            _selectedAlgorithmIndex = 0;
            for (int i = 0; i < _algorithms.Count; i++)
            {
                if (CurrentAlgorithm == _algorithms[i].Type)
                {
                    _selectedAlgorithmIndex = i;
                    break;
                }
            }

            // The order matters: limits first, then strobes within them, then SelectStrobe, so the
            // strobe visibility fix and the button icon match the current strobe.
            Plot.UpdateLimits();
            Plot.EnsureStrobes();
            SelectStrobe(Plot.SelectedStrobe);

            // In Auto mode any software gain left over from an earlier manual session is cleared.
            if (CurrentMode == TactMode.Auto)
            {
                Plot.SoftwareGain = 0;
            }
            
            // Loads the strobe mode from settings. In Auto mode MeasureTick may later override it
            // from the result method.
            CurrentStrobeMode = AppSettings.StrobeMode;

            // Applies the currently checked mode directly, so it does not vibrate. Removing the
            // handler before adding it leaves a single subscription however many times AfterInit
            // runs.
            HandleAppletModeChanged(_modeGroup.CheckedId);

            _modeGroup.CheckedChanged -= ModeGroupOnCheckedChanged;
            _modeGroup.CheckedChanged += ModeGroupOnCheckedChanged;

            UpdateGainText();

            // update visibilities
            _deviceResultField.Visibility = Settings.GetBoolean(AppSettings.PREF_SHOW_DEVICE_RESULT, false) ? ViewStates.Visible : ViewStates.Gone;

            // update algorithm button image
            _algorithmBtn.SetImageResource(_algorithms[_selectedAlgorithmIndex].DrawableId);

            // Algorithm choice and strobe editing apply only to Manual mode, so Auto mode hides
            // both buttons.
            _algorithmBtn.Visibility = CurrentMode == TactMode.Auto ? ViewStates.Gone : ViewStates.Visible;
            _strobeBtn.Visibility = CurrentMode == TactMode.Auto ? ViewStates.Gone : ViewStates.Visible;

            // hide applet mode if strobes hidden
            if (_strobeBtn.Visibility == ViewStates.Gone && _modeGroup.CheckedId == Resource.Id.radio_strobes)
            {
                _modeGroup.Check(Resource.Id.radio_hide);
            }
            base.AfterInit();
        }

        /// <summary>
        /// Runs for each incoming packet. It computes the limits, the result, the markers and the
        /// points first, then does all view updates inside RunOnUiThread.
        /// </summary>
        protected override void MeasureTick(Packet packet)
        {
            base.MeasureTick(packet); // apply filters, store packet

            // update limits
            if (Math.Abs(Plot.PacketOffset - packet.Offset) > double.Epsilon || Plot.MaxSamples != packet.Vector.Length)
            {
                Plot.PacketOffset = packet.Offset;
                Plot.MaxSamples = packet.Vector.Length;
                Plot.UpdateLimits();
            }

            // calculate value
            EstimatorResult res;
            // In Auto mode the device algorithm decides. A Level2 result shows both strobes, any
            // other method except No shows one, and No leaves the strobe mode as it was.
            if (CurrentMode == TactMode.Auto)
            {
                res = packet.CalcAutoResultFromAlgorithm();
                if (res.Method != CalculateMethod.No)
                {
                    if (res.Method == CalculateMethod.Level2)
                    {
                        CurrentStrobeMode = StrobeMode.Both;
                    }
                    else
                    {
                        CurrentStrobeMode = StrobeMode.Single;
                    }
                }
            }
            else
            {
                // In Manual mode the strobes set the search window. Bounds go from millimetres to
                // metres, and amplitude thresholds go from percent to sample values.
                var estimatorParams = new EstimatorParams
                {
                    Method = CurrentAlgorithm,
                    StrobeMode = CurrentStrobeMode,
                    Strobe1Min = Plot.Strobe1Min.MmToM(),
                    Strobe1Max = Plot.Strobe1Max.MmToM(),
                    Strobe1Amplitude = Plot.Strobe1Value.PercentToSampleValue(),
                    Strobe2Min = Plot.Strobe2Min.MmToM(),
                    Strobe2Max = Plot.Strobe2Max.MmToM(),
                    Strobe2Amplitude = Plot.Strobe2Value.PercentToSampleValue(),
                    AcfPeakInterval = _acfSearchInterval,
                };
                res = packet.CalcManualResultFromAlgorithm(estimatorParams);
            }

            // display value
            var markers = new List<DataPoint>();
            // Markers appear only for a valid result with a method. The second marker also needs
            // both strobes to be in use.
            if (res.IsOk && res.Method != CalculateMethod.No)
            {
                if (res.VisualOk1)
                {
                    // The marker X is the thickness in the display unit, and its Y is the
                    // amplitude the estimator found.
                    markers.Add(new DataPoint(res.VisualThickness1.ToMeasureValue(CurrentUnit), res.VisualValue1));
                }

                if (CurrentStrobeMode == StrobeMode.Both && res.VisualOk2)
                {
                    markers.Add(new DataPoint(res.VisualThickness2.ToMeasureValue(CurrentUnit), res.VisualValue2));
                }
            }

            // Only points inside the X range currently visible are taken from the packet.
            var points = packet.GetAscanPoints(Plot.XAxis.ActualMinimum, Plot.XAxis.ActualMaximum);
            // Called before the UI block, which then reads IsThicknessOk and Thickness for the
            // counter text.
            PostprocessResult(res);

            // draw on UI
            Activity.RunOnUiThread(() =>
            {
                Plot.UpdateData(points, false);
                Plot.UpdateMarkers(markers, false);
                Plot.Refresh(true);
                // Shows "--.--" when the thickness is not valid. Otherwise the thickness is
                // rounded, converted to the current unit, and formatted.
                _counterField.Text = IsThicknessOk ? Thickness.RoundThickness().ToMeasureValue(CurrentUnit).FormatCounter(CurrentUnit) : "--.--";

                GuiHelper.InitMethodIcon(_methodIcon, res.Method);
                GuiHelper.InitContactIcon(_contactIcon, packet.HasContact);

                // The device's own result and method are written only when the setting has made
                // this field visible.
                if (_deviceResultField.Visibility == ViewStates.Visible)
                {
                    _deviceResultField.Text = $"{packet.AutoResult.RoundThickness().ToMeasureValue(CurrentUnit).FormatCounter(CurrentUnit)}\n{packet.Automatic.Method}";
                }

                // In Auto mode the hardware gain comes from each packet, so the gain text is
                // refreshed on every tick.
                if (CurrentMode == TactMode.Auto)
                {
                    UpdateGainText();
                }

            });
        }

        /// <summary>
        /// Runs on the thread pool, queued from BtnEnterOnClick with the packet as state. The
        /// screenshot is named after the whole seconds since the Unix epoch. If saving the
        /// screenshot fails, the cell is still saved, with a null file name. The loading indicator
        /// is then hidden on the UI thread.
        /// </summary>
        protected void PerformMeasureSave(object state)
        {
            Packet packet = (Packet) state;
            string screenshotFilename = null;
            string screenshotName = (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + ".png";
            if (FileHelper.MakeScreenshotAndSave(Plot, screenshotName))
            {
                screenshotFilename = screenshotName;
            }

            SaveCell(packet, screenshotFilename);
            Activity.RunOnUiThread(() =>
            {
                ((MainActivity) Activity).HideLoading();
            });
        }

        /// <summary>
        /// Selects a strobe and makes sure the selected one is visible. It also sets the strobe
        /// button icon: the plain strobe icon unless a non-ACF manual session has a valid
        /// selection, in which case the icon shows strobe 1 or strobe 2.
        /// </summary>
        protected void SelectStrobe(int index)
        {
            Plot.SelectStrobe(index);

            // ensure at least one of strobes are visible
            if (Plot.Strobe1Visible == false && Plot.SelectedStrobe == 0)
            {
                Plot.Strobe1Visible = true;
            }
            if (Plot.Strobe2Visible == false && Plot.SelectedStrobe == 1)
            {
                Plot.Strobe2Visible = true;
            }

            int drawableId = Resource.Drawable.ic_tact_strobe_1;
            if (CurrentAlgorithm != AlgorithmType.ACF && CurrentMode == TactMode.Manual && Plot.SelectedStrobe >= 0)
            {
                drawableId = Plot.SelectedStrobe == 0 ? Resource.Drawable.ic_tact_strobe_1_min : Resource.Drawable.ic_tact_strobe_2_min;
            }

            _strobeBtn.SetImageResource(drawableId);
        }

        /// <summary>
        /// Gain text is "hardware/software", and both values are truncated by the int cast; for
        /// example, 40 and 6.7 show as "40/6". In debug mode, and in Auto mode with no packet yet,
        /// the hardware part shows "-". In Auto mode the hardware gain comes from the packet.
        /// </summary>
        protected void UpdateGainText()
        {
            if (IsDebug)
            {
                _gainField.Text = $"-/{(int) Plot.SoftwareGain}";
            }
            else if (CurrentMode == TactMode.Manual)
            {
                _gainField.Text = $"{(int) Plot.HardwareGain}/{(int) Plot.SoftwareGain}";
            }
            else
            {
                if (Packet != null)
                {
                    _gainField.Text = $"{(int) Packet.Automatic.Gain}/{(int) Plot.SoftwareGain}";
                }
                else
                {
                    _gainField.Text = $"-/{(int) Plot.SoftwareGain}";
                }
            }
        }

        /// <summary>
        /// Strobe and Plot modes turn off pager swiping so horizontal drags reach the plot. An
        /// unknown id leaves Mode and swiping unchanged.
        /// </summary>
        private void HandleAppletModeChanged(int changedId)
        {
            // Looks up the pager from the root view because it sits outside this fragment's
            // layout. The assert fires only in debug builds.
            var viewPager = View.RootView.FindViewById<CustomViewPager>(Resource.Id.pager);
            Debug.Assert(viewPager != null);
            switch (changedId)
            {
                    case Resource.Id.radio_hide:
                        Mode = AscanMode.None;
                        viewPager.DisableSwipe = false;
                        break;
                    case Resource.Id.radio_strobes:
                        Mode = AscanMode.Strobe;
                        viewPager.DisableSwipe = true;
                        break;
                    case Resource.Id.radio_plot:
                        Mode = AscanMode.Plot;
                        viewPager.DisableSwipe = true;
                        break;
            }
        }

        private void CallEventDataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /* GUI Actions */

        private void GainBlockOnLongClick(object sender, View.LongClickEventArgs longClickEventArgs)
        {
            // A long press on the gain block resets the software gain only. The hardware gain is
            // left alone.
            Plot.SoftwareGain = 0;
            UpdateGainText();
        }

        private void PlotOnTouch(object sender, View.TouchEventArgs e)
        {
            _plotGestureDetector.OnTouchEvent(e.Event);
        }

        private void ModeBtnOnLongClick(object sender, EventArgs eventArgs)
        {
            ToggleMode();
        }

        private void UnitBtnOnLongClick(object sender, EventArgs eventArgs)
        {
            // The unit change raises DataChanged so values and markers are measured again in the
            // new unit.
            ToggleUnit();
            CallEventDataChanged();
        }

        // ReSharper disable once InconsistentNaming
        private void DebugOnDataChanged(object sender, EventArgs eventArgs)
        {
            if (!IsDebug && MeasureEnabled)
            {
                return; // no handle in auto mode
            }

            if (Packet != null)
            {
                Measure(Packet);
            }
        }

        /// <summary>
        /// Pressing the Plot button while Plot is already active switches to hide, so the button
        /// works as a toggle. The strobe button below works the same way.
        /// </summary>
        private void PlotBtnOnStateChanging(object sender, EventArgs eventArgs)
        {
            if (Mode == AscanMode.Plot)
            {
                _modeGroup.Check(Resource.Id.radio_hide);
            }
        }

        private void StrobeBtnOnStateChanging(object sender, EventArgs eventArgs)
        {
            if (Mode == AscanMode.Strobe)
            {
                _modeGroup.Check(Resource.Id.radio_hide);
            }
        }

        private void ModeGroupOnCheckedChanged(object sender, StateButtonsGroupChangedEventArgs e)
        {
            // Only user changes pass through here and vibrate. AfterInit calls
            // HandleAppletModeChanged directly.
            PerformVibrate();

            HandleAppletModeChanged(e.CheckedId);
        }

        /// <summary>
        /// Shows the algorithm list with the current one checked. A choice is stored in the
        /// fragment and in AppSettings, Init runs so the screen is set up for it, and DataChanged
        /// measures again.
        /// </summary>
        private void AlgorithmBtnOnClick(object sender, EventArgs eventArgs)
        {
            var builder = new AlertDialog.Builder(Context);
            builder.SetTitle(Resource.String.title_algorithm)
                .SetCancelable(true)
                .SetSingleChoiceItems(_adapterAlgorithms, _selectedAlgorithmIndex, (sndr, args) =>
                {
                    _selectedAlgorithmIndex = args.Which;
                    CurrentAlgorithm = _algorithms[_selectedAlgorithmIndex].Type;
                    AppSettings.Algorithm = CurrentAlgorithm;
                    Init();

                    CallEventDataChanged();

                    ((Dialog)sndr).Dismiss();
                })
                .SetNegativeButton(Resource.String.cancel, (sndr, er) =>
                {
                    ((Dialog)sndr).Dismiss();
                });
            var dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// A long press first switches to Strobe mode if needed, then opens a strobe dialog that
        /// depends on the algorithm. ACF offers a default strobe, and other algorithms offer strobe
        /// selection.
        /// </summary>
        private void StrobeBtnOnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (Mode != AscanMode.Strobe)
            {
                _modeGroup.Check(Resource.Id.radio_strobes);
            }
            
            if (CurrentAlgorithm == AlgorithmType.ACF)
            {
                var layout = LayoutInflater.Inflate(Resource.Layout.dialog_acf_strobe, null);
                var setDefaultButton = layout.FindViewById<Button>(Resource.Id.acf_strobe_default);
                var builder = new AlertDialog.Builder(Context);
                builder.SetCancelable(true)
                    .SetView(layout)
                    .SetNegativeButton(Resource.String.cancel, (sndr, er) =>
                    {
                        ((Dialog) sndr).Dismiss();
                    });
                var dialog = builder.Create();
                dialog.Show();

                // The handler is attached after Show; the dialog reference lets it close the
                // dialog. Without a packet the default strobe falls back to 0..5. Strobe 0 is
                // selected and then resized to the range.
                setDefaultButton.Click += (sndr, args) =>
                {
                    double strobeMin;
                    double strobeMax;
                    if (Packet != null)
                    {
                        AEstimator.DefaultAcfStrobe(Packet, out strobeMin, out strobeMax);
                    }
                    else
                    {
                        strobeMin = 0;
                        strobeMax = 5;
                    }
                    SelectStrobe(0);
                    Plot.ZoomStrobe(strobeMin, strobeMax);

                    CallEventDataChanged();

                    dialog.Dismiss();
                };
            }
            else
            {
                var layout = LayoutInflater.Inflate(Resource.Layout.dialog_mlvl_strobe, null);
                var strobe1Btn = layout.FindViewById<CheckedImageView>(Resource.Id.mlvl_strobe_1);
                // Preselects the current strobe and reflects whether the second strobe is visible.
                strobe1Btn.Checked = Plot.SelectedStrobe == 0;
                var strobe2Btn = layout.FindViewById<CheckedImageView>(Resource.Id.mlvl_strobe_2);
                strobe2Btn.Checked = Plot.SelectedStrobe == 1;
                var enableSecondStrobe = layout.FindViewById<Switch>(Resource.Id.mlvl_strobe_2_enable);
                enableSecondStrobe.Checked = Plot.Strobe2Visible;
                var builder = new AlertDialog.Builder(Context);
                builder
                    .SetTitle(Resource.String.strobe_select)
                    .SetCancelable(true)
                    .SetView(layout)
                    .SetNegativeButton(Resource.String.cancel, (sndr, er) =>
                    {
                        ((Dialog) sndr).Dismiss();
                    });
                var dialog = builder.Create();
                dialog.Show();

                strobe1Btn.Click += (sndr, args) =>
                {
                    SelectStrobe(0);
                    dialog.Dismiss();
                };
                // Choosing strobe 2 also turns its switch on, which fires the CheckedChange
                // handler below and keeps the second strobe visible.
                strobe2Btn.Click += (sndr, args) =>
                {
                    SelectStrobe(1);
                    if (!enableSecondStrobe.Checked)
                    {
                        enableSecondStrobe.Checked = true;
                    }
                    dialog.Dismiss();
                };
                // Changing the switch shows or hides strobe 2 and reloads the strobe mode from
                // settings. If strobe 2 is hidden while selected, the selection moves back to
                // strobe 0.
                enableSecondStrobe.CheckedChange += (sndr, args) =>
                {
                    Plot.Strobe2Visible = enableSecondStrobe.Checked;
                    CurrentStrobeMode = AppSettings.StrobeMode;
                    if (Plot.Strobe2Visible == false && Plot.SelectedStrobe == 1)
                    {
                        SelectStrobe(0);
                    }
                    CallEventDataChanged();
                };
            }   
        }

        /// <summary>
        /// Saving needs live measuring, non-debug mode, a packet and storage permission. If any is
        /// missing, the press only vibrates.
        /// </summary>
        private void BtnEnterOnClick(object sender, EventArgs e)
        {
            PerformVibrate();

            if (IsDebug || !MeasureEnabled || Packet == null)
            {
                return;
            }

            if (!Permissions.CheckAndRequestStoragePermission((CoreLibrary.Activity)Activity))
            {
                return;
            }

            bool confirm = Settings.GetBoolean(AppSettings.SET_CELL_EDIT_MODE, false);
            // Adds one to the stored cell value to get the number shown in the dialog text. The
            // setting only picks between the confirm and plain texts.
            int cell = MainApplication.CurrentData.Cell + 1;
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle(confirm ? Resource.String.dialog_save_cell_confirm : Resource.String.dialog_save_cell)
                .SetMessage(confirm
                    ? string.Format(GetText(Resource.String.dialog_save_cell_confirm_text), cell)
                    : string.Format(GetText(Resource.String.dialog_save_cell_text), cell))
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.yes, (sndr, er) =>
                {
                    ((MainActivity) Activity).ShowLoading(GetText(Resource.String.saving));
                    // The packet is read when Yes is pressed. Saving runs on the thread pool while
                    // the loading indicator is shown.
                    System.Threading.ThreadPool.QueueUserWorkItem(PerformMeasureSave, Packet);
                })
                .SetNegativeButton(Resource.String.no, (sndr, er) =>
                {
                    ((Dialog) sndr).Cancel();
                });

            var dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Plus applies a positive step to the plot zoom in Plot mode, or to the strobe zoom in
        /// Strobe mode. In None mode it changes nothing, but it still raises DataChanged.
        /// </summary>
        private void BtnPlusOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton) sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION*b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    Plot.Zoom(step);
                }
                else if (Mode == AscanMode.Strobe)
                {
                    Plot.ZoomStrobe(step);
                }
            });
            CallEventDataChanged();
        }

        /// <summary>
        /// Minus mirrors Plus with a negative step.
        /// </summary>
        private void BtnMinusOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton)sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION * b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    Plot.Zoom(-step);
                }
                else if (Mode == AscanMode.Strobe)
                {
                    Plot.ZoomStrobe(-step);
                }
            });
            CallEventDataChanged();
        }

        /// <summary>
        /// In Plot mode, Up raises the hardware gain by GAIN_STEP, in Manual mode only and not in
        /// debug. In manual Strobe mode it moves the strobe up by the accelerated step.
        /// </summary>
        private void BtnUpOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton)sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION * b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    if (CurrentMode == TactMode.Manual && !IsDebug)
                    {
                        Plot.HardwareGain += GAIN_STEP;
                        UpdateGainText();
                    }
                }
                else if (CurrentMode == TactMode.Manual && Mode == AscanMode.Strobe)
                {
                    Plot.PanStrobe(0, step);
                }
            });
            CallEventDataChanged();
        }

        /// <summary>
        /// Down mirrors Up: it lowers the hardware gain or moves the strobe down.
        /// </summary>
        private void BtnDownOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton)sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION * b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    if (CurrentMode == TactMode.Manual && !IsDebug)
                    {
                        Plot.HardwareGain -= GAIN_STEP;
                        UpdateGainText();
                    }
                }
                else if (CurrentMode == TactMode.Manual && Mode == AscanMode.Strobe)
                {
                    Plot.PanStrobe(0, -step);
                }
            });
            CallEventDataChanged();
        }

        /// <summary>
        /// Right pans the plot in Plot mode, or moves the strobe right in manual Strobe mode, by
        /// the accelerated step.
        /// </summary>
        private void BtnRightOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton)sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION * b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    Plot.Pan(step);
                }
                else if (CurrentMode == TactMode.Manual && Mode == AscanMode.Strobe)
                {
                    Plot.PanStrobe(step, 0);
                }
            });
            CallEventDataChanged();
        }

        /// <summary>
        /// Left mirrors Right with a negative step.
        /// </summary>
        private void BtnLeftOnClick(object sender, EventArgs eventArgs)
        {
            var b = (RepeatImageButton)sender;
            var step = b.IsStarted ? ASCAN_STEP + ASCAN_STEP_ACCELERATION * b.Ticks : ASCAN_STEP;
            if (step > ASCAN_STEP_MAX) step = ASCAN_STEP_MAX;
            Activity.RunOnUiThread(() =>
            {
                if (Mode == AscanMode.Plot)
                {
                    Plot.Pan(-step);
                }
                else if (CurrentMode == TactMode.Manual && Mode == AscanMode.Strobe)
                {
                    Plot.PanStrobe(-step, 0);
                }
            });
            CallEventDataChanged();
        }
    }
}
