/*
 * Lists measurement series by number only. GetView never reads the item: it writes position + 1 as
 * the title and shows the mark on the row whose index equals MainApplication.CurrentData.Group.
 * RemoveAt calls the series' Clear before dropping it from the adapter. Rows are recycled through
 * a ViewHolder kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using A1207Shared;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Адаптер для списка серий измерений
    /// </summary>
    public class MeasureGroupAdapter : ArrayAdapter<MeasureGroup>
    {
        public MeasureGroupAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public MeasureGroupAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public MeasureGroupAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public MeasureGroupAdapter(Context context, int textViewResourceId, MeasureGroup[] objects) : base(context, textViewResourceId, objects) { }
        public MeasureGroupAdapter(Context context, int resource, int textViewResourceId, MeasureGroup[] objects) : base(context, resource, textViewResourceId, objects) { }
        public MeasureGroupAdapter(Context context, int textViewResourceId, IList<MeasureGroup> objects) : base(context, textViewResourceId, objects) { }
        public MeasureGroupAdapter(Context context, int resource, int textViewResourceId, IList<MeasureGroup> objects) : base(context, resource, textViewResourceId, objects) { }
        /// <summary>
        /// The 0 text view id is not used, since GetView inflates its own layout.
        /// </summary>
        public MeasureGroupAdapter(Context context, IList<MeasureGroup> objects) : base(context, 0, objects) { }

        /// <summary>
        /// Snapshot copy: a new list filled from GetItem for each index from 0 to Count - 1.
        /// </summary>
        public IList<MeasureGroup> Items
        {
            get
            {
                var items = new List<MeasureGroup>();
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
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_msg_item, parent, false);
                var viewHolder = new ViewHolder
                {
                    Title = view.FindViewById<TextView>(Resource.Id.tw_title),
                    Icon = view.FindViewById<ImageView>(Resource.Id.image)
                };

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var vh = (ViewHolder) view.Tag;
            // The label depends only on position, so later rows renumber after a removal: removing
            // the second of four series turns the old third and fourth into 2 and 3.
            vh.Title.Text = (position + 1).ToString();

            // Compared by index, not by identity, so the mark stays on the same index even after
            // rows before it are removed.
            var selectedPosition = MainApplication.CurrentData.Group;
            vh.Icon.Visibility = selectedPosition == position ? ViewStates.Visible : ViewStates.Invisible; ;
            return view;
        }

        public void RemoveAt(int position)
        {
            var item = GetItem(position);
            // Clear runs first, so if it throws, the series stays in the list.
            item.Clear();

			Remove(item);
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public ImageView Icon;
        }
    }
}
