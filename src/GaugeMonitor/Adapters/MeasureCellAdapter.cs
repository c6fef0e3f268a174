/*
 * Lists the thickness readings of a measurement series. Rows are numbered from 1, each value is
 * shown in the unit cached at construction, the cell selected in MainApplication.CurrentData is
 * marked, and an attachment icon appears when a reading has an attachment. Tapping that icon
 * toggles a preview ImageView that belongs to the activity's layout, not to the row. Tapping the
 * same row a second time closes the preview, while tapping another row with an attachment loads
 * that row's image. _prevClickedPosition is the state that links successive taps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using A1207Shared;
using A1207Shared.Utils;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EVROLIN;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Адаптер для списка измерений
    /// </summary>
    public class MeasureCellAdapter : ArrayAdapter<MeasureCell>
    {
        private readonly Activity _activity;
        private readonly MeasureUnit _unit; // Кэшируем значение
        /// <summary>
        /// Position whose attachment is open in the preview, or -1 when none is open.
        /// </summary>
        private int _prevClickedPosition = -1;

        public MeasureCellAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public MeasureCellAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public MeasureCellAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public MeasureCellAdapter(Context context, int textViewResourceId, MeasureCell[] objects) : base(context, textViewResourceId, objects) { }
        public MeasureCellAdapter(Context context, int resource, int textViewResourceId, MeasureCell[] objects) : base(context, resource, textViewResourceId, objects) { }
        public MeasureCellAdapter(Context context, int textViewResourceId, IList<MeasureCell> objects) : base(context, textViewResourceId, objects) { }
        public MeasureCellAdapter(Context context, int resource, int textViewResourceId, IList<MeasureCell> objects) : base(context, resource, textViewResourceId, objects) { }
        public MeasureCellAdapter(Context context, IList<MeasureCell> objects) : base(context, 0, objects)
        {
            _activity = (Activity) context;
            _unit = EVROLIN.AppSettings.Unit;
        }

        public IList<MeasureCell> Items
        {
            get
            {
                var items = new List<MeasureCell>();
                for (int i = 0; i < Count; i++)
                {
                    items.Add(GetItem(i));
                }

                return items;
            }
        }

        public override View GetView(int position, View oldView, ViewGroup parent)
        {
            var view = oldView;
            if (view == null)
            {
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_msr_item, parent, false);
                var viewHolder = new ViewHolder
                {
					Title = view.FindViewById<TextView>(Resource.Id.tw_title),
                    SubTitle = view.FindViewById<TextView>(Resource.Id.tw_sub_title),
                    AttachmentIcon = view.FindViewById<ImageView>(Resource.Id.image_att),
                    Icon = view.FindViewById<ImageView>(Resource.Id.image)
                };
                // Subscribed only when a row is first inflated, so a recycled view keeps exactly
                // one handler; the row it acts for comes from the icon's Tag, which every GetView
                // call refreshes.
                viewHolder.AttachmentIcon.Click += IconOnClick;

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            var measure = _activity.GetText(Resource.String.MetricThickness);
            if (_unit == MeasureUnit.Inch)
            {
                measure = _activity.GetText(Resource.String.AmericanThickness);
            }

            var vh = (ViewHolder) view.Tag;
            // One-based numbering: position 0 shows 1.
            vh.Title.Text = (position + 1).ToString();
            vh.SubTitle.Text = MathHelper.FormatThicknessAuto(item.Value, _unit) + " " + measure;
            vh.AttachmentIcon.Visibility = string.IsNullOrEmpty(item.Attachment) ? ViewStates.Invisible : ViewStates.Visible;
            // The click handler reads this value to find which item was tapped, because the same
            // icon view is reused for different positions.
            vh.AttachmentIcon.Tag = position;

            var selectedPosition = MainApplication.CurrentData.Cell;
            vh.Icon.Visibility = selectedPosition == position ? ViewStates.Visible : ViewStates.Invisible; ;
            return view;
        }

        public void RemoveAt(int position)
        {
            var item = GetItem(position);
            item.Clear();
            
	        Remove(item);
        }

        private void IconOnClick(object sender, EventArgs eventArgs)
        {
			// Tag holds the position that GetView set when the row was last bound.
			var position = (int) ((View) sender).Tag;
			var item = GetItem(position);
            var view = _activity.FindViewById<ImageView>(Resource.Id.iv_measure_attachment);

            // Если второй раза тыкаем на вложение - закрываем
            if (_prevClickedPosition == position)
            {
                // Example: tapping row 2 opens its image and stores 2. Tapping row 2 again lands
                // here, hides the preview and resets the field to -1, whereas tapping row 4
                // instead goes to the branch below and shows row 4.
                _prevClickedPosition = -1;
                view.Visibility = ViewStates.Gone;
                view.SetImageDrawable(null);
            }
            else if (!string.IsNullOrEmpty(item.Attachment))
            {
                _prevClickedPosition = position;
                view.Visibility = ViewStates.Visible;

                // The path comes from FileHelper.GetImagePath; if the file is missing, the preview
                // is still made visible and keeps whatever it showed before.
                var path = FileHelper.GetImagePath(item.Attachment);
                if (File.Exists(path))
                {
                    // Clearing first forces a reload, because ImageView skips SetImageURI when the
                    // URI equals the one it already shows.
                    view.SetImageDrawable(null);
					view.SetImageURI(Android.Net.Uri.Parse(path));
                }
            }
        }

		private class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public TextView SubTitle;
            public ImageView AttachmentIcon;
            public ImageView Icon;
        }
    }
}
