/*
 * Shows a B-scan plot of thickness results and lets the user inspect, pan, zoom, save and load it.
 * While scanning is enabled, MeasureTick runs each packet that has contact through either the
 * automatic or the manual estimator, appends the result to the plot as a MeasureBscanItem, and
 * posts the redraw to the UI thread. A mode group chooses free, cursor or plot mode. Both the
 * nested gesture listener and the wheel buttons read that mode, together with the selected action
 * (Move or Resize), to decide whether input pans or zooms the plot or moves the cursor. The last
 * arrow pressed is stored in CurrentDirection and decides which axis plus and minus resize. Saving
 * runs on a thread-pool worker, and loading returns through OnActivityResult.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using A1207Shared;
using A1207Shared.Algorithms;
using A1207Shared.Utils;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CoreLibrary;
using CoreLibrary.Utils;
using GaugeMonitor.Adapters;
using GaugeMonitor.Controls;
using GaugeMonitor.Utils;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Xamarin.Android;
using EVROLIN;
using EVROLIN.Utils;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using AppSettings = GaugeMonitor.Utils.AppSettings;
using MathHelper = A1207Shared.Utils.MathHelper;
using FileHelper = GaugeMonitor.Utils.FileHelper;

namespace GaugeMonitor.Fragments
{
	public class BscanFragment : AFragment
	{
		/// <summary>
		/// Turns touch gestures on the plot into plot operations according to the fragment's Mode.
		/// It keeps the previous touch points between callbacks so that scroll deltas and pinch
		/// scale can be computed.
		/// </summary>
		internal class BscanPlotGestures : GestureDetector.SimpleOnGestureListener
		{
			private readonly BscanFragment _fragment;
			/// <summary>
			/// Set in OnDown and refreshed after every OnScroll. OnScroll measures movement and
			/// pinch scale against these points, so OnDown has to seed them before the first
			/// scroll.
			/// </summary>
			private ScreenPoint[] _previousTouchPoints;

			private DataPoint _current;
			private DataPoint _previous;
			/// <summary>
			/// Tap position in millimetres. It is converted from inches when the plot shows inches,
			/// and only the X part feeds the cursor.
			/// </summary>
			private double _centerX;
			private double _centerY;

			public BscanPlotGestures(BscanFragment fragment)
            {
				this._fragment = fragment;
            }

			public override bool OnDown(MotionEvent e)
			{
				_previousTouchPoints = e.GetTouchPoints(_fragment.Plot.Scale);
				return base.OnDown(e);
			}

			public override bool OnDoubleTap(MotionEvent e)
			{
				// A double tap in plot mode fits the view to X 0..MaxCursor/Resolution and Y
				// 0..MaxThickness. For example, MaxCursor 500 at Resolution 10 gives an X range of
				// 0..50.
				if (this._fragment.Mode == BscanMode.Plot)
                {
					var maxX = _fragment.Plot.MaxCursor / _fragment.Plot.Resolution;
					var maxY = _fragment.Plot.MaxThickness;

					this._fragment.Plot.Zoom(0.0, maxX, 0.0, maxY);
				}

				return base.OnDoubleTap(e);
			}

			public override bool OnSingleTapConfirmed(MotionEvent e)
			{
				var touchEvent = e.ToTouchEventArgs(_fragment.Plot.Scale);
				var current = touchEvent.Position;
				// InverseTransform on the X axis, paired with the Y axis, maps the screen point to
				// data coordinates in the unit currently shown.
				_current = _fragment.Plot.XAxis.InverseTransform(current.X, current.Y, this._fragment.Plot.YAxis);

				_centerX = _current.X;
				_centerY = _current.Y;

				if (_fragment.CurrentUnit == MeasureUnit.Inch)
                {
					_centerX = MathHelper.InchToMm(_centerX);
					_centerY = MathHelper.InchToMm(_centerY);
				}

				// In the other modes the tap position is still computed but nothing changes.
				if (_fragment.Mode == BscanMode.Cursor)
				{
					_fragment.Plot.UpdateCursorFromUnit(_centerX);
					_fragment.UpdateUIFromCursor(_fragment.Plot.Cursor);
				}

				return base.OnSingleTapConfirmed(e);
			}

			public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
			{
				var currentTouches = e2.GetTouchPoints(_fragment.Plot.Scale);
				// More than one pointer is treated as a pinch; a single pointer is a drag.
				var isScale = currentTouches.Length > 1;

				var touchEvent = new OxyTouchEventArgs(currentTouches, this._previousTouchPoints);
				var currentTouchPoint = touchEvent.Position;

				// The previous position is rebuilt by subtracting DeltaTranslation, which
				// OxyTouchEventArgs derives from the stored previous touch points.
				var previousTouchPoint = currentTouchPoint - touchEvent.DeltaTranslation;

				this._previous = _fragment.Plot.XAxis.InverseTransform(previousTouchPoint.X, previousTouchPoint.Y, this._fragment.Plot.YAxis);
				this._current = _fragment.Plot.XAxis.InverseTransform(currentTouchPoint.X, currentTouchPoint.Y, this._fragment.Plot.YAxis);

				if (_fragment.Mode == BscanMode.Plot)
				{
					if (!isScale)
					{
						_fragment.Plot.Pan(previousTouchPoint, currentTouchPoint);
					}
					else
					{
						// A pinch scales each axis independently, about the data point under the
						// current touch position.
						var scale = GetIndependentScale(currentTouches, this._previousTouchPoints);
						_fragment.Plot.ZoomXAt(scale.X, _current.X);
						_fragment.Plot.ZoomYAt(scale.Y, _current.Y);
					}
				}
				else if (_fragment.Mode == BscanMode.Cursor)
				{
					// In cursor mode only horizontal movement counts. The data-unit delta is
					// brought to millimetres and multiplied by Resolution to get an index step; a
					// 0.25 mm drag at Resolution 10 gives Math.Round(2.5) = 2.
					var diff = _current.X - _previous.X;

					if (_fragment.CurrentUnit == MeasureUnit.Inch)
					{
						diff = MathHelper.InchToMm(diff);
					}

					diff *= _fragment.Plot.Resolution;

					_fragment.Plot.PanCursorIndex((int)Math.Round(diff));
					_fragment.UpdateUIFromCursor(_fragment.Plot.Cursor);
				}

				// Without this update, each scroll would measure from the OnDown points and
				// movement would add up.
				_previousTouchPoints = currentTouches;

				return base.OnScroll(e1, e2, distanceX, distanceY);
			}

			/// <summary>
			/// Compares the horizontal and vertical spans between the first two pointers now and at
			/// the previous event. An axis changes only when its span moved by more than 5 screen
			/// units, and the ratio is clamped to 0.5..2. Example: an X span going from 200 to 260
			/// gives 1.3, while a Y span going from 100 to 102 stays at 1. If the pointer count
			/// changed, the result is (1, 1).
			/// </summary>
			private ScreenVector GetIndependentScale(ScreenPoint[] currentTouches, ScreenPoint[] previousTouches)
			{
				var touchBreakDistance = 5d;
				var scaleX = 1d;
				var scaleY = 1d;

				if (currentTouches.Length > 1 && currentTouches.Length == previousTouches.Length)
				{
					var curDistX = currentTouches[1].X - currentTouches[0].X;
					var curDistY = currentTouches[1].Y - currentTouches[0].Y;

					var prevDistX = previousTouches[1].X - previousTouches[0].X;
					var prevDistY = previousTouches[1].Y - previousTouches[0].Y;

					if (Math.Abs(curDistX - prevDistX) > touchBreakDistance)
					{
						scaleX = curDistX / prevDistX;

						// A negative ratio, which happens when the fingers cross, also ends up at
						// 0.5.
						if (scaleX < 0.5)
						{
							scaleX = 0.5;
						}

						if (scaleX > 2.0)
						{
							scaleX = 2.0;
						}
					}

					if (Math.Abs(curDistY - prevDistY) > touchBreakDistance)
					{
						scaleY = curDistY / prevDistY;

						if (scaleY < 0.5)
						{
							scaleY = 0.5;
						}

						if (scaleY > 2.0)
						{
							scaleY = 2.0;
						}
					}
				}

				return new ScreenVector(scaleX, scaleY);
			}
		}

		/// <summary>
		/// Wheel steps: a base step, plus an acceleration per repeat tick while the button is held,
		/// up to a cap. On X, 3 ticks give 0.4 + 3 × 0.2 = 1.0, and the cap of 5 is reached at 23
		/// ticks.
		/// </summary>
		protected const float BSCAN_STEP_Y = 0.1f;
		protected const float BSCAN_STEP_ACCELERATION_Y = 0.2f;
		protected const float BSCAN_STEP_MAX_Y = 5f;
		protected const float BSCAN_STEP_X = 0.4f;
		protected const float BSCAN_STEP_ACCELERATION_X = 0.2f;
		protected const float BSCAN_STEP_MAX_X = 5f;

		/// <summary>
		/// Persisted by InternalSetScan and read back in AfterInit. MeasureTick ignores packets
		/// while this is false.
		/// </summary>
		public bool ScanEnabled { get; set; }
		protected BscanMode Mode;
		/// <summary>
		/// Taken from _actions at _selectedActionIndex in AfterInit.
		/// </summary>
		protected BscanAction CurrentAction;
		/// <summary>
		/// The last arrow pressed. It picks the axis for plus and minus and the highlighted wheel
		/// button, and it is kept in the saved instance state.
		/// </summary>
		protected BscanActionDirection CurrentDirection = BscanActionDirection.Right;

		public MeasureBscan Bscan => MainApplication.CurrentBscan;

		protected AndroidBscanPlot Plot;
		private StateButtonsGroup _modeGroup;
		private StateButton _plotModeBtn;
		private StateButton _cursorModeBtn;

		private Button _btnEnter;

		private ImageView _methodIcon;
		private ImageView _contactIcon;
		private TextView _counterField;
		private TextView _gainField;
		private TextView _minField;
		private TextView _maxField;
		private TextView _cursorField;

		private GestureDetector _plotGestureDetector;

		/// <summary>
		/// Copied from AppSettings in AfterInit and used only in manual mode. The bounds go from mm
		/// to m and the amplitudes from percent to sample values.
		/// </summary>
		private double _strobe1Min;
		private double _strobe1Max;
		private double _strobe1Value;
		private double _strobe2Min;
		private double _strobe2Max;
		private double _strobe2Value;
		/// <summary>
		/// Always stored as a non-negative value because of the Math.Abs in AfterInit.
		/// </summary>
		private int _acfSearchInterval;

		/// <summary>
		/// Marks that the first-run reset in AfterInit has happened (scan stopped, view fitted). It
		/// is kept in the saved state so that a recreated fragment does not repeat the reset.
		/// </summary>
		private bool _isLaunched;
		/// <summary>
		/// When true, AfterInit skips the info dialog; Init(false) uses this to suppress it.
		/// </summary>
		private bool _isAlertShowing;

		/// <summary>
		/// Index into _actions. The action dialog uses the same position, so the list order
		/// matters.
		/// </summary>
		private int _selectedActionIndex;

		private IList<ActionAdapterItem> _actions = new List<ActionAdapterItem>();
		private ActionAdapter _adapterActions;

		/// <summary>
		/// Only inflates views and wires handlers; settings are applied later in AfterInit.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var v = inflater.Inflate(Resource.Layout.fragment_bscan, container, false);

			// General
			Plot = v.FindViewById<AndroidBscanPlot>(Resource.Id.plot);
			// Raw touches on the plot are handed to the gesture detector built at the end of this
			// method.
			Plot.Touch += PlotOnTouch;

			// Wheel
			var wheelTopBtn = v.FindViewById<RepeatImageButton>(Resource.Id.plus_btn);
			var wheelBottomBtn = v.FindViewById<RepeatImageButton>(Resource.Id.minus_btn);
			var wheelLeftBtn = v.FindViewById<RepeatImageButton>(Resource.Id.left_btn);
			var wheelRightBtn = v.FindViewById<RepeatImageButton>(Resource.Id.right_btn);
			// The button held in wheelCenterBtn uses the down_btn id and is wired to
			// BtnDownOnClick.
			var wheelCenterBtn = v.FindViewById<RepeatImageButton>(Resource.Id.down_btn);
			var wheelUpBtn = v.FindViewById<RepeatImageButton>(Resource.Id.up_btn);

			wheelTopBtn.Click += BtnPlusOnClick;
			wheelBottomBtn.Click += BtnMinusOnClick;
			wheelLeftBtn.Click += BtnLeftOnClick;
			wheelRightBtn.Click += BtnRightOnClick;
			wheelCenterBtn.Click += BtnDownOnClick;
			wheelUpBtn.Click += BtnUpOnClick;

			_btnEnter = v.FindViewById<Button>(Resource.Id.enter_btn);
			_btnEnter.Click += BtnEnterOnClick;

			// Right part
			var saveBtn = v.FindViewById<ImageButton>(Resource.Id.save_btn);
			var loadBtn = v.FindViewById<ImageButton>(Resource.Id.load_btn);
			var cleanBtn = v.FindViewById<ImageButton>(Resource.Id.clean_btn);

			saveBtn.Click += BtnSaveOnClick;
			loadBtn.Click += BtnLoadOnClick;
			cleanBtn.Click += BtnCleanOnClick;

			_modeGroup = v.FindViewById<StateButtonsGroup>(Resource.Id.mode_group);

			// Text fields
			_methodIcon = v.FindViewById<ImageView>(Resource.Id.method_icon);
			_contactIcon = v.FindViewById<ImageView>(Resource.Id.contact_icon);
			_gainField = v.FindViewById<TextView>(Resource.Id.gain_field);
			_counterField = v.FindViewById<TextView>(Resource.Id.counter_field);
		    _minField = v.FindViewById<TextView>(Resource.Id.min_field);
		    _maxField = v.FindViewById<TextView>(Resource.Id.max_field);
		    _cursorField = v.FindViewById<TextView>(Resource.Id.cursor_field);

			// Plot controls
		    _plotModeBtn = v.FindViewById<StateButton>(Resource.Id.mode_plot_btn);
			_plotModeBtn.LongClick += PlotModeBtnOnLongClick;
			_plotModeBtn.StateChanging += PlotModeBtnOnStateChanging;

			_cursorModeBtn = v.FindViewById<StateButton>(Resource.Id.mode_cursor_btn);
			_cursorModeBtn.StateChanging += CursorModeBtnOnStateChanging;

			// Move is at index 0, which is the default for a fresh _selectedActionIndex of 0.
			_actions = new List<ActionAdapterItem>
			{
				new ActionAdapterItem()
				{
					Action = BscanAction.Move,
					DrawableId = Resource.Drawable.bscan_action_move,
					ModeDrawableId = Resource.Drawable.mode_plot_act_move
				},
				new ActionAdapterItem()
				{
					Action = BscanAction.Resize,
					DrawableId = Resource.Drawable.bscan_action_resize,
					ModeDrawableId = Resource.Drawable.mode_plot_act_resize
				}
			};
			_adapterActions = new ActionAdapter(Activity, _actions);

			// Gestures
			_plotGestureDetector = new GestureDetector(Activity, new BscanPlotGestures(this));

			return v;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			// Restores the values written by OnSaveInstanceState. On a fresh start the fields keep
			// their defaults: Right, not launched, action 0.
			if (savedInstanceState != null)
			{
				CurrentDirection = (BscanActionDirection)savedInstanceState.GetInt("currentDirection");
				_isLaunched = savedInstanceState.GetBoolean("isLaunched");
				_selectedActionIndex = savedInstanceState.GetInt("selectedAction");
			}

			base.OnActivityCreated(savedInstanceState);
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			// These keys must match the ones read in OnActivityCreated.
			outState.PutInt("currentDirection", (int)CurrentDirection);
			outState.PutBoolean("isLaunched", _isLaunched);
			outState.PutInt("selectedAction", _selectedActionIndex);

			base.OnSaveInstanceState(outState);
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			// The request code matches the one used by BtnLoadOnClick. Existing plot data is
			// cleared before it is rebuilt from the loaded Bscan, and the view is fitted to the
			// extents stored with that recording.
			if (requestCode == (int) ActivityRequest.SelectBscan && resultCode == (int) Result.Ok)
			{
				// Clear current data
				Plot.ClearData(false);

				// Init plot from bscan
				Plot.InitDataSeriesFromBscanData();

				// Fit plot
				Plot.Zoom(Bscan.MinX, Bscan.MaxX, Bscan.MinY, Bscan.MaxY);

				Plot.Refresh(true);

				// UI
				UpdateUIFromCursor(Plot.Cursor);
				// UpdateUIFromCursor fills the fields from the item under the cursor, if there is
				// one. UpdateUIPlotText refreshes the cursor, min and max text.
				UpdateUIPlotText();
			}

			base.OnActivityResult(requestCode, resultCode, data);
		}

		protected void ScanStart()
		{
			ScanEnabled = true;
			InternalSetScan();
		}

		protected void ScanStop()
		{
			ScanEnabled = false;
			InternalSetScan();
		}

		protected void ScanToggle()
		{
			ScanEnabled = !ScanEnabled;
			InternalSetScan();
		}

		/// <summary>
		/// Every scan switch goes through here, so the persisted flag and the enter-button label
		/// stay in step with ScanEnabled.
		/// </summary>
		private void InternalSetScan()
		{
			Settings.SetBoolean(AppSettings.SET_SCAN_ENABLED, ScanEnabled);
			_btnEnter.Text = ScanEnabled ? GetText(Resource.String.enter_stop) : GetText(Resource.String.enter_start);
		}

		protected void Init(bool showAlertMessage = true)
		{
			// Init(true) clears the flag, so AfterInit shows the info dialog. Init(false) sets it
			// around base.Init, so an AfterInit run inside that call skips the dialog, and then
			// clears it again.
			_isAlertShowing = !showAlertMessage;

			base.Init();

			if (!showAlertMessage)
				_isAlertShowing = false;
		}

		protected override void AfterInit()
		{
			// Nothing is applied when the view is not created yet.
			if (View == null)
				return;

			// The persisted value wins; the current value is only the fallback when nothing is
			// stored.
			ScanEnabled = Settings.GetBoolean(AppSettings.SET_SCAN_ENABLED, ScanEnabled);
			_btnEnter.Text = ScanEnabled ? GetText(Resource.String.enter_stop) : GetText(Resource.String.enter_start);

			// Strobes
			_strobe1Min = AppSettings.AscanStrobe1Min;
			_strobe1Max = AppSettings.AscanStrobe1Max;
			_strobe1Value = AppSettings.AscanStrobe1Amplitude;
			_strobe2Min = AppSettings.AscanStrobe2Min;
			_strobe2Max = AppSettings.AscanStrobe2Max;
			_strobe2Value = AppSettings.AscanStrobe2Amplitude;

			// Params
			_acfSearchInterval = Math.Abs(Settings.GetStringAsInteger(AppSettings.PREF_ACF_PEAK_INTERVAL, A1207Shared.Const.DEFAULT_ACF_PEAK_INTERVAL));

			// Runs on the first launch only: scanning stops and the view fits a window as wide and
			// tall as the configured visual range. For example, MinX 10 and MaxX 110 give X
			// 0..100.
			if (!_isLaunched)
            {
				ScanStop();

				var maxX = AppSettings.VisualBscanMaxX - AppSettings.VisualBscanMinX;
				var maxY = AppSettings.VisualBscanMaxY - AppSettings.VisualBscanMinY;

				Plot.Zoom(0.0, maxX, 0.0, maxY);

				_isLaunched = true;
            }

			Plot.UpdateLimits();

			// The current mode is applied directly, without vibration. The handler is then removed
			// before being added, so repeated AfterInit calls leave exactly one subscription.
			HandleAppletModeChanged(_modeGroup.CheckedId);
			_modeGroup.CheckedChanged -= ModeGroupOnCheckedChanged;
			_modeGroup.CheckedChanged += ModeGroupOnCheckedChanged;

			// An index past the end of the list falls back to Move for CurrentAction.
			CurrentAction = _selectedActionIndex < _actions.Count ? _actions[_selectedActionIndex].Action : BscanAction.Move;
			// The plot-mode button shows the icon of the selected action.
			_plotModeBtn.SetImageResource(_actions[_selectedActionIndex].ModeDrawableId);

			// Mode or action may have changed above, so the arrow behaviour and highlight are
			// recomputed.
			HandleActionDirectionChange();

			_gainField.Text = ((int)AppSettings.Gain).ToString();
			UpdateUIFromCursor(Plot.Cursor);
			UpdateUIPlotText();

			base.AfterInit();

			// The dialog cannot be cancelled; its OK button clears the flag.
			if (!_isAlertShowing)
			{
				var alertBuilder = new AlertDialog.Builder(Activity);
				alertBuilder.SetMessage(GetText(Resource.String.message_info_first_block)).SetCancelable(false)
					.SetPositiveButton(GetText(Resource.String.msg_btn_ok), (sender, args) => _isAlertShowing = false);

				alertBuilder.Create().Show();
				_isAlertShowing = true;
			}
		}

		protected override void MeasureTick(Packet packet)
		{
			// The base handler is skipped too while scanning is off. Packets without contact reach
			// the base but add no item.
			if (!ScanEnabled)
				return;

			base.MeasureTick(packet);

			if (!packet.HasContact)
				return;

			// Fix plot
			if (Math.Abs(Plot.PacketOffset - packet.Offset) > double.Epsilon || 
				Plot.MaxSamples != packet.Vector.Length)
			{
				Plot.PacketOffset = packet.Offset;
				Plot.MaxSamples = packet.Vector.Length;
				Plot.UpdateLimits();
			}

			// algo
			EstimatorResult result;
			// Auto mode uses the packet's own algorithm choice. Otherwise the method, strobe mode
			// and strobes configured in this fragment are used.
			if (CurrentMode == TactMode.Auto)
			{
				result = packet.CalcAutoResultFromAlgorithm();
			}
			else
			{
				var estimatorParams = new EstimatorParams
				{
					Method = CurrentAlgorithm,
					StrobeMode = CurrentStrobeMode,

					Strobe1Min = _strobe1Min.MmToM(),
					Strobe1Max = _strobe1Max.MmToM(),
					Strobe1Amplitude = _strobe1Value.PercentToSampleValue(),

					Strobe2Min = _strobe2Min.MmToM(),
					Strobe2Max = _strobe2Max.MmToM(),
					Strobe2Amplitude = _strobe2Value.PercentToSampleValue(),

					AcfPeakInterval = _acfSearchInterval
				};

				result = packet.CalcManualResultFromAlgorithm(estimatorParams);
			}

			// A failed estimate is stored as thickness 0 with IsOk false, and the counter then
			// shows "--.--".
			var calcValue = result.IsOk ? result.Thickness : 0.0;
			var bscanItem = new MeasureBscanItem
			{
				Thickness = calcValue,
				IsOk = result.IsOk,
				HasContact = packet.HasContact,
				Method = (int)result.Method,
				Gain = (int)packet.Gain
			};

			Plot.AddItem(bscanItem);

			// Plot changes and text updates are posted to the UI thread. When the cursor runs out
			// of view, the view pans by one sample width, 1/Resolution.
			Activity.RunOnUiThread(() =>
			{
				// Increment visualizition area if cursor out
				if (Plot.ShouldIncreaseVisualArea)
					Plot.PanX(1.0 / Plot.Resolution);

				Plot.AdjustViewArea();

				Plot.Refresh(true);

				UpdateUIFromBscanItem(bscanItem);
				UpdateUIPlotText();
			});
		}

		/// <summary>
		/// Runs on a thread-pool worker queued by BtnSaveOnClick, with Bscan as the state. It
		/// stamps the mode and the configured visual extents, which OnActivityResult later zooms
		/// to, and hides the loading overlay on the UI thread.
		/// </summary>
		protected void PerformMeasureSave(object state)
		{
			var bscan = (MeasureBscan) state;

			bscan.Mode = (int)CurrentMode;
			bscan.MinX = AppSettings.VisualBscanMinX;
			bscan.MaxX = AppSettings.VisualBscanMaxX;
			bscan.MinY = AppSettings.VisualBscanMinY;
			bscan.MaxY = AppSettings.VisualBscanMaxY;

			FileHelper.MakeBscanAndSave(bscan);

			Activity.RunOnUiThread(() => ((MainActivity) Activity).HideLoading());
		}

		/// <summary>
		/// Fields are refreshed only when an item exists at the cursor index. The cursor text is
		/// always updated, as the index divided by Resolution and shown in the current unit.
		/// </summary>
		protected void UpdateUIFromCursor(int cursor)
		{
			var item = Plot.GetItem(cursor);

			if (item != null)
				UpdateUIFromBscanItem(item);

			_cursorField.Text = MathHelper.FormatMeasureValueAuto(Plot.Cursor / Plot.Resolution, CurrentUnit);
		}

		protected void UpdateUIFromBscanItem(MeasureBscanItem item)
        {
			// Update fields
			_gainField.Text = item.Gain.ToString();
			// The thickness is rounded and converted to the current unit before formatting.
			_counterField.Text = item.IsOk ?
				MathHelper.FormatCounter(item.Thickness.RoundThickness().ToMeasureValue(CurrentUnit), CurrentUnit) :
				"--.--";

			// Update info
			GuiHelper.InitMethodIcon(_methodIcon, (CalculateMethod) item.Method);
			GuiHelper.InitContactIcon(_contactIcon, item.HasContact);
		}

		protected void UpdateUIPlotText()
		{
			_cursorField.Text = MathHelper.FormatMeasureValueAuto(Plot.Cursor / Plot.Resolution, CurrentUnit);
			_minField.Text = Plot.MinThickness.FormatThicknessAuto(CurrentUnit);
			_maxField.Text = Plot.MaxThickness.FormatThicknessAuto(CurrentUnit);
		}

		/// <summary>
		/// Free mode lets the pager swipe. Cursor and plot modes disable swiping so horizontal
		/// drags reach the plot. An unknown id leaves Mode as it was.
		/// </summary>
		private void HandleAppletModeChanged(int changedId)
        {
			var pager = View.RootView.FindViewById<CustomViewPager>(Resource.Id.pager);

			switch (changedId)
			{
				case Resource.Id.mode_free_btn: // FREE
					Mode = BscanMode.None;
					pager.DisableSwipe = false;
					break;
				case Resource.Id.mode_cursor_btn: // CURSOR MOVE
					Mode = BscanMode.Cursor;
					pager.DisableSwipe = true;
					break;
				case Resource.Id.mode_plot_btn: // PLOT MOVE
					Mode = BscanMode.Plot;
					pager.DisableSwipe = true;
					break;
			}

			HandleActionDirectionChange();
		}

		/// <summary>
		/// Arrows switch to single-click behaviour only for Resize in plot mode, where they pick a
		/// direction instead of moving. All highlights are cleared first, so at most the button for
		/// CurrentDirection stays tinted.
		/// </summary>
		private void HandleActionDirectionChange()
		{
			var colorFilter = new Color(ContextCompat.GetColor(Context, Resource.Color.wheelColorFilter));

			var isPlotSingleClick = CurrentAction == BscanAction.Resize && Mode == BscanMode.Plot;

			// Get buttons
			var btnLeft = View.FindViewById<RepeatImageButton>(Resource.Id.left_btn);
			var btnRight = View.FindViewById<RepeatImageButton>(Resource.Id.right_btn);
			var btnDown = View.FindViewById<RepeatImageButton>(Resource.Id.down_btn);
			var btnUp = View.FindViewById<RepeatImageButton>(Resource.Id.up_btn);

			btnLeft.SingleClick = btnRight.SingleClick = btnDown.SingleClick = btnUp.SingleClick = isPlotSingleClick;

			// Reset color filters
			btnLeft.Background.ClearColorFilter();
			btnRight.Background.ClearColorFilter();
			btnDown.Background.ClearColorFilter();
			btnUp.Background.ClearColorFilter();

			if (isPlotSingleClick)
			{
				// Set color filter
				switch (CurrentDirection)
				{
					case BscanActionDirection.Left:
						btnLeft.Background.SetColorFilter(colorFilter, PorterDuff.Mode.Src);
						break;
					case BscanActionDirection.Right:
						btnRight.Background.SetColorFilter(colorFilter, PorterDuff.Mode.Src);
						break;
					case BscanActionDirection.Down:
						btnDown.Background.SetColorFilter(colorFilter, PorterDuff.Mode.Src);
						break;
					case BscanActionDirection.Up:
						btnUp.Background.SetColorFilter(colorFilter, PorterDuff.Mode.Src);
						break;
				}
			}
		}

		private void PlotOnTouch(object sender, View.TouchEventArgs e)
		{
			_plotGestureDetector.OnTouchEvent(e.Event);
		}

		/// <summary>
		/// Clears the data, fits the view to the configured range, and reinitialises without the
		/// info dialog.
		/// </summary>
		private void BtnCleanOnClick(object sender, EventArgs eventArgs)
		{
			PerformVibrate();

			Plot.ClearData();

			// Fit plot
			var maxX = AppSettings.VisualBscanMaxX - AppSettings.VisualBscanMinX;
			var maxY = AppSettings.VisualBscanMaxY - AppSettings.VisualBscanMinY;

			Plot.Zoom(0.0, maxX, 0.0, maxY);

			// Full reinit
			Init(false);
		}

		/// <summary>
		/// The chosen recording comes back through OnActivityResult with the same request code.
		/// </summary>
		private void BtnLoadOnClick(object sender, EventArgs eventArgs)
		{
			PerformVibrate();

			var intent = new Intent(Activity, typeof(BscanListActivity));
			StartActivityForResult(intent, (int) ActivityRequest.SelectBscan);
		}

		private void BtnSaveOnClick(object sender, EventArgs eventArgs)
		{
			PerformVibrate();

			// Nothing is saved when there are no items. A missing storage permission also stops
			// here, after the permission check has been made.
			if (Bscan == null || Bscan.Items.Count <= 0)
				return;

			if (!Permissions.CheckAndRequestStoragePermission((CoreLibrary.Activity)Activity))
				return;

			((MainActivity) Activity).ShowLoading(GetText(Resource.String.msg_saving));

			ThreadPool.QueueUserWorkItem(PerformMeasureSave, Bscan);
		}

		/// <summary>
		/// Pressing the cursor button while cursor mode is active switches the group back to free
		/// mode.
		/// </summary>
		private void CursorModeBtnOnStateChanging(object sender, EventArgs eventArgs)
		{
			// Change back
			if (Mode == BscanMode.Cursor)
				_modeGroup.Check(Resource.Id.mode_free_btn);
		}

		private void PlotModeBtnOnStateChanging(object sender, EventArgs eventArgs)
		{
			// Change back
			if (Mode == BscanMode.Plot)
				_modeGroup.Check(Resource.Id.mode_free_btn);
		}

		/// <summary>
		/// Switches to plot mode if needed, then offers the actions. A choice stores its index and
		/// calls Init(false), so AfterInit applies the new action without the info dialog.
		/// </summary>
		private void PlotModeBtnOnLongClick(object sender, EventArgs eventArgs)
		{
			PerformVibrate();

			// Set active button
			if (Mode != BscanMode.Plot)
				_modeGroup.Check(Resource.Id.mode_plot_btn);

			var alertBuilder = new AlertDialog.Builder(Context);
			alertBuilder.SetTitle(Resource.String.title_select_action).SetCancelable(true)
				.SetSingleChoiceItems(_adapterActions, _selectedActionIndex, (dialog, args) =>
				{
					_selectedActionIndex = args.Which;
					Init(false);

					((Dialog)dialog).Dismiss();
				})
				.SetNegativeButton(Resource.String.msg_btn_cancel, (dialog, args) => ((Dialog)dialog).Dismiss());

			alertBuilder.Create().Show();
		}

		private void ModeGroupOnCheckedChanged(object sender, StateButtonsGroupChangedEventArgs stateButtonsGroupChangedEventArgs)
		{
			PerformVibrate();
			HandleAppletModeChanged(stateButtonsGroupChangedEventArgs.CheckedId);
		}

		private void BtnEnterOnClick(object sender, EventArgs e)
		{
			PerformVibrate();
			ScanToggle();
		}

		private void BtnUpOnClick(object sender, EventArgs e)
		{
			var button = (RepeatImageButton)sender;
			// The step grows with repeat ticks while the button is held. Up pans Y by -step and
			// Down by +step. In Resize the press only moves the highlight; plus and minus then
			// zoom along that direction.
			var step = button.IsStarted
				? (BSCAN_STEP_Y + (button.Ticks * BSCAN_STEP_ACCELERATION_Y))
				: BSCAN_STEP_Y;
			
			if (step > BSCAN_STEP_MAX_Y) step = BSCAN_STEP_MAX_Y;

			// The direction is recorded in every mode, before the mode check.
			CurrentDirection = BscanActionDirection.Up;

			Activity.RunOnUiThread(() =>
			{
				if (Mode != BscanMode.Plot)
					return;
				
				switch (CurrentAction)
				{
					case BscanAction.Move:
						Plot.PanY(-step);
						break;
					case BscanAction.Resize:
						HandleActionDirectionChange();
						break;
				}
			});
		}

		private void BtnDownOnClick(object sender, EventArgs e)
		{
			var button = (RepeatImageButton)sender;
			var step = button.IsStarted
				? (BSCAN_STEP_Y + (button.Ticks * BSCAN_STEP_ACCELERATION_Y))
				: BSCAN_STEP_Y;

			if (step > BSCAN_STEP_MAX_Y) step = BSCAN_STEP_MAX_Y;

			CurrentDirection = BscanActionDirection.Down;

			Activity.RunOnUiThread(() =>
			{
				if (Mode != BscanMode.Plot)
					return;

				switch (CurrentAction)
				{
					case BscanAction.Move:
						Plot.PanY(step);
						break;
					case BscanAction.Resize:
						HandleActionDirectionChange();
						break;
				}
			});
		}

		private void BtnLeftOnClick(object sender, EventArgs e)
		{
			var btn = (RepeatImageButton)sender;
			var step = btn.IsStarted
			    ? (BSCAN_STEP_X + (btn.Ticks * BSCAN_STEP_ACCELERATION_X))
			    : BSCAN_STEP_X;

            if (step > BSCAN_STEP_MAX_X) step = BSCAN_STEP_MAX_X;

			CurrentDirection = BscanActionDirection.Left;

			Activity.RunOnUiThread(() =>
			{
				if (Mode == BscanMode.Plot)
				{
					switch (CurrentAction)
					{
						case BscanAction.Move:
							Plot.PanX(-step);
							break;
						case BscanAction.Resize:
							HandleActionDirectionChange();
							break;
					}
				}
				else if (Mode == BscanMode.Cursor)
				{
                    // In cursor mode the index moves by 1 + ticks, capped at 3, so a button held
                    // for 5 ticks still moves 3.
                    var cursorStep = btn.IsStarted ? 1 + btn.Ticks : 1;

                    if (cursorStep > 3)
                        cursorStep = 3;

                    Plot.PanCursorIndex(-cursorStep);
					UpdateUIFromCursor(Plot.Cursor);
				}
			});
		}

		private void BtnRightOnClick(object sender, EventArgs e)
		{
			var btn = (RepeatImageButton)sender;
			var step = btn.IsStarted
				? (BSCAN_STEP_X + (btn.Ticks * BSCAN_STEP_ACCELERATION_X))
				: BSCAN_STEP_X;

			if (step > BSCAN_STEP_MAX_X) step = BSCAN_STEP_MAX_X;

            CurrentDirection = BscanActionDirection.Right;

			Activity.RunOnUiThread(() =>
			{
				if (Mode == BscanMode.Plot)
				{
					switch (CurrentAction)
					{
						case BscanAction.Move:
							Plot.PanX(step);
							break;
						case BscanAction.Resize:
							HandleActionDirectionChange();
							break;
					}
				}
				else if (Mode == BscanMode.Cursor)
				{
                    var cursorStep = btn.IsStarted ? 1 + btn.Ticks : 1;

                    if (cursorStep > 3)
                        cursorStep = 3;

					Plot.PanCursorIndex(cursorStep);
					UpdateUIFromCursor(Plot.Cursor);
				}
			});
		}

		private void BtnMinusOnClick(object sender, EventArgs e)
		{
			var button = (RepeatImageButton) sender;
			float step;

			// Left or Right use the X step constants and Up or Down use the Y ones. The sign of
			// the step then decides shrink or grow in Plot.Zoom, and the step is applied only for
			// Resize in plot mode.
			if (CurrentDirection == BscanActionDirection.Left || CurrentDirection == BscanActionDirection.Right)
			{
				step = button.IsStarted ? (BSCAN_STEP_X + (button.Ticks * BSCAN_STEP_ACCELERATION_X)) : BSCAN_STEP_X;
				if (step > BSCAN_STEP_MAX_X) step = BSCAN_STEP_MAX_X;
			}
			else
			{
				step = button.IsStarted ? (BSCAN_STEP_Y + (button.Ticks * BSCAN_STEP_ACCELERATION_Y)) : BSCAN_STEP_Y;
				if (step > BSCAN_STEP_MAX_Y) step = BSCAN_STEP_MAX_Y;
			}

			Activity.RunOnUiThread(() =>
			{
				if (Mode == BscanMode.Plot && CurrentAction == BscanAction.Resize)
				{
					Plot.Zoom(-step, CurrentDirection);
				}
			});
		}

		private void BtnPlusOnClick(object sender, EventArgs e)
		{
			var button = (RepeatImageButton)sender;
			float step;

			// Mirrors BtnMinusOnClick with a positive step.
			if (CurrentDirection == BscanActionDirection.Left || CurrentDirection == BscanActionDirection.Right)
			{
				step = button.IsStarted ? (BSCAN_STEP_X + (button.Ticks * BSCAN_STEP_ACCELERATION_X)) : BSCAN_STEP_X;
				if (step > BSCAN_STEP_MAX_X) step = BSCAN_STEP_MAX_X;
			}
			else
			{
				step = button.IsStarted ? (BSCAN_STEP_Y + (button.Ticks * BSCAN_STEP_ACCELERATION_Y)) : BSCAN_STEP_Y;
				if (step > BSCAN_STEP_MAX_Y) step = BSCAN_STEP_MAX_Y;
			}

            Activity.RunOnUiThread(() =>
            {
                if (Mode == BscanMode.Plot && CurrentAction == BscanAction.Resize)
                {
                    Plot.Zoom(step, CurrentDirection);
                }
            });
		}
	}
}
