/*
 * Drives the main readout screen. Each packet gives an estimator result that goes through the base
 * class window; the median thickness, the velocity and the method and contact icons are then shown
 * on the UI thread. Buttons step through groups and cells of the shared
 * MainApplication.CurrentData, or open list activities to pick them, and Enter saves the current
 * packet into the selected cell. Every button vibrates first and then does nothing further in
 * debug mode.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using A1207Shared;
using A1207Shared.Utils;
using GaugeMonitor.Controls;
using GaugeMonitor.Utils;
using CoreLibrary;
using CoreLibrary.Utils;
using EVROLIN;
using EVROLIN.Utils;

namespace GaugeMonitor.Fragments
{
    public class DigitFragment : AFragment
    {
        /// <summary>
        /// Bound to field_ascan_value. In Init, the base class attaches the long click that freezes
        /// measurement to this same field.
        /// </summary>
        private TextView _counterField;
        private TextView _velocityLabel;
        private TextView _velocityField;

        private AbstractCustomBlock _cellBlock;
        private AbstractCustomBlock _groupBlock;

        private ImageView _methodIcon;
        private ImageView _contactIcon;

        private ImageButton _btnGroupLeft;
        private ImageButton _btnGroupRight;
        private ImageButton _btnCellLeft;
        private ImageButton _btnCellRight;

        #region Data

        /// <summary>
        /// Reads and writes go straight to the application-wide data, so a replacement made through
        /// SaveCell's ref is seen here.
        /// </summary>
        protected MeasureData MeasureData
        {
            get { return MainApplication.CurrentData; }
            set { MainApplication.CurrentData = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var layout = inflater.Inflate(Resource.Layout.fragment_digit, container, false);

            // Init buttons
            var btnEnter = layout.FindViewById<ImageButton>(Resource.Id.btn_enter);
            btnEnter.Click += BtnEnterOnClick;
            _groupBlock = layout.FindViewById<AbstractCustomBlock>(Resource.Id.block_group);
            _groupBlock.Click += BtnGroupOnClick;
            _cellBlock = layout.FindViewById<AbstractCustomBlock>(Resource.Id.block_cell);
            _cellBlock.Click += BtnCellOnClick;
            _cellBlock.LongClick += BtnCellOnLongClick;
            _btnGroupLeft = layout.FindViewById<ImageButton>(Resource.Id.btn_group_left);
            _btnGroupLeft.Click += GroupLeftOnClick;
            _btnGroupRight = layout.FindViewById<ImageButton>(Resource.Id.btn_group_right);
            _btnGroupRight.Click += GroupRightOnClick;
            _btnCellLeft = layout.FindViewById<ImageButton>(Resource.Id.btn_cell_left);
            _btnCellLeft.Click += CellLeftOnClick;
            _btnCellRight = layout.FindViewById<ImageButton>(Resource.Id.btn_cell_right);
            _btnCellRight.Click += CellRightOnClick;
            // Init unit button
            var unit = layout.FindViewById<ImageView>(Resource.Id.btn_unit);
            unit.LongClick += UnitBtnOnLongClick;
            // Init lables
            _counterField = layout.FindViewById<TextView>(Resource.Id.field_ascan_value);
            _methodIcon = layout.FindViewById<ImageView>(Resource.Id.field_method_icon);
            _velocityLabel = layout.FindViewById<TextView>(Resource.Id.field_velocity_unit);
            _velocityField = layout.FindViewById<TextView>(Resource.Id.field_velocity_value);
            _contactIcon = layout.FindViewById<ImageView>(Resource.Id.field_quality);

            return layout;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            switch (requestCode)
            {
                // The chosen index is stored only when the result is Ok. The blocks are refreshed
                // either way.
                case (int)ActivityRequest.SelectGroup:
                    {
                        if (resultCode == (int)Result.Ok)
                        {
                            var groupIndex = data.Extras.GetInt(GaugeMonitor.Utils.AppSettings.EXTRA_GROUP_INDEX);
                            MeasureData.Group = groupIndex;
                        }
                        UpdateCurrentGroupCellViews();
                        break;
                    }

                case (int)ActivityRequest.SelectCell:
                    {
                        if (resultCode == (int)Result.Ok)
                        {
                            var cellIndex = data.Extras.GetInt(GaugeMonitor.Utils.AppSettings.EXTRA_CELL_INDEX);
                            MeasureData.Cell = cellIndex;
                        }
                        UpdateCurrentGroupCellViews();
                        break;
                    }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        #endregion

        #region Overrides

        protected override void AfterInit()
        {
            if (View == null) return;

            // The mode loaded by Init is overridden with Auto before base.AfterInit draws the mode
            // icon.
            CurrentMode = TactMode.Auto;
            // The velocity label uses label_mps for Mm and label_fts for any other unit.
            _velocityLabel.Text = string.Format(GetString(Resource.String.format_velocity),
                CurrentUnit == MeasureUnit.Mm ? GetText(Resource.String.label_mps) :
                                                    GetText(Resource.String.label_fts));
            UpdateVelocity();
            UpdateCurrentGroupCellViews();
            base.AfterInit();
        }

        protected override void MeasureTick(Packet packet)
        {
            base.MeasureTick(packet);
            // The result is computed from the algorithm, pushed into the base class window, and
            // then shown on the UI thread, since views may only be changed there.
            var res = packet.CalcAutoResultFromAlgorithm();
            PostprocessResult(res);

            Activity.RunOnUiThread(() =>
            {
                // Update text
                _counterField.Text = IsThicknessOk ? (Thickness).RoundThickness().ToMeasureValue(CurrentUnit).FormatCounter(CurrentUnit) : "--.--";
                _methodIcon.InitMethodIcon(res.Method);
                _contactIcon.InitContactIcon(packet.HasContact);
                UpdateVelocity();
            });
        }

        #endregion

        #region Protected members

        private void UpdateVelocity()
        {
            // Without a packet, the velocity of the material in settings is shown. In inches it is
            // converted with VelocityMetricToAmerican and uses a separate decimals constant.
            var velocity = Packet?.Velocity ?? EVROLIN.AppSettings.Material.Value;
            _velocityField.Text = (CurrentUnit == MeasureUnit.Inch ? velocity.VelocityMetricToAmerican() : velocity).FormatNumber(CurrentUnit == MeasureUnit.Inch ? EVROLIN.Const.DEFAULT_DECIMALS_VELOCITY_AMERICAN : EVROLIN.Const.DEFAULT_DECIMALS_VELOCITY_METRIC);
        }

        private void UpdateCurrentGroupCellViews()
        {
            _groupBlock.Update();
            _cellBlock.Update();
        }

        #endregion

        #region On click

        private void UnitBtnOnLongClick(object sender, EventArgs eventArgs)
        {
            ToggleUnit();
        }

        private void BtnEnterOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            // SaveCell still skips the save while frozen or before any packet has arrived. The
            // blocks are refreshed to show the stored value.
            SaveCell(Packet);
            UpdateCurrentGroupCellViews();
        }

        private void BtnCellOnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (IsDebug) return;
            // Edit mode can only be flipped while a cell is selected. The setting is toggled and
            // the blocks refreshed.
            if (MeasureData.Cell < 0) return;

            var edit = Settings.GetBoolean(A1207Shared.AppSettings.SET_CELL_EDIT_MODE, false);
            Settings.SetBoolean(A1207Shared.AppSettings.SET_CELL_EDIT_MODE, !edit);
            UpdateCurrentGroupCellViews();
        }

        private void BtnCellOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            // The cell list opens only when at least one group exists, and it receives the current
            // group index. Otherwise a toast is shown.
            if (MeasureData.Items.Count > 0)
            {
                var intent = new Intent(Activity, typeof(CellListActivity));
                intent.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_GROUP_INDEX, MeasureData.Group);
                StartActivityForResult(intent, (int)ActivityRequest.SelectCell);
            }
            else
            {
                Toast.MakeText(Context, GetText(Resource.String.info_no_any_cells), ToastLength.Short).Show();
            }
        }

        private void BtnGroupOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            var intent = new Intent(Activity, typeof(GroupListActivity));
            StartActivityForResult(intent, (int)ActivityRequest.SelectGroup);
        }

        private void GroupRightOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            // Stays on the last group. For example, with 3 groups, Group 2 does not advance, and
            // nothing moves while no group is selected (-1).
            if (MeasureData.Group < 0) return;
            if (MeasureData.Group >= MeasureData.Items.Count - 1) return;
            MeasureData.Group++;

            UpdateCurrentGroupCellViews();
        }

        private void GroupLeftOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            // Stops at group 0. A negative index also returns here.
            if (MeasureData.Group <= 0) return;
            MeasureData.Group--;

            UpdateCurrentGroupCellViews();
        }

        private void CellRightOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            if (MeasureData.Group < 0) return;
            if (MeasureData.Cell < 0) return;
            // Bounded by the cell count of the current group. For example, with 4 cells, Cell 3
            // stays.
            if (MeasureData.Cell >= MeasureData.Items[MeasureData.Group].Cells.Count - 1) return;
            MeasureData.Cell++;

            UpdateCurrentGroupCellViews();
        }

        private void CellLeftOnClick(object sender, EventArgs e)
        {
            PerformVibrate();
            if (IsDebug) return;

            if (MeasureData.Group < 0) return;
            // Stops at cell 0. This needs both a group and a cell selected.
            if (MeasureData.Cell <= 0) return;
            MeasureData.Cell--;

            UpdateCurrentGroupCellViews();
        }

        #endregion
    }
}
