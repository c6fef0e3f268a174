/*
 * Shows probes with their title, the frequency formatted to one decimal place followed by the MHz
 * string resource, and a mark on the probe currently chosen in AppSettings.Probe. Rows are
 * recycled through a ViewHolder kept in the view's Tag. Contains matches probes by Id over a
 * snapshot taken from Items.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using A1207Shared;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EVROLIN.Utils;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Адаптер для списка ПЭП
    /// </summary>
    public class ProbeAdapter : ArrayAdapter<Probe>
    {
        /// <summary>
        /// Set only by the context-and-list constructor, which needs an Activity; GetView uses it
        /// for the unit text, and every other constructor leaves it null.
        /// </summary>
        private readonly Activity _activity;

        public ProbeAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public ProbeAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public ProbeAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }

        public ProbeAdapter(Context context, int textViewResourceId, Probe[] objects) : base(context, textViewResourceId, objects) { }

        public ProbeAdapter(Context context, int resource, int textViewResourceId, Probe[] objects) : base(context, resource, textViewResourceId, objects) { }

        public ProbeAdapter(Context context, int textViewResourceId, IList<Probe> objects) : base(context, textViewResourceId, objects) { }

        public ProbeAdapter(Context context, int resource, int textViewResourceId, IList<Probe> objects) : base(context, resource, textViewResourceId, objects) { }

        public ProbeAdapter(Context context, IList<Probe> objects) : base(context, 0, objects)
        {
            _activity = (Activity) context;
        }

        public IList<Probe> Items
        {
            get
            {
                var items = new List<Probe>();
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
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_prb_item, parent, false);
                var viewHolder = new ViewHolder
                {
                    Title = view.FindViewById<TextView>(Resource.Id.tw_title),
                    SubTitle = view.FindViewById<TextView>(Resource.Id.tw_sub_title),
                    Icon = view.FindViewById<ImageView>(Resource.Id.image)
                };

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            var vh = (ViewHolder)view.Tag;
            vh.Title.Text = item.Title;
            // The second argument asks FormatNumber for one decimal place, and the unit string is
            // appended after a space.
            vh.SubTitle.Text = MathHelper.FormatNumber(item.Frequency, 1) + " " + _activity.GetText(Resource.String.MHz);

            // Read on every call, so selecting another probe shows up after the list redraws; a
            // null value here would throw when Id is read.
            var probe = AppSettings.Probe;
            vh.Icon.Visibility = probe.Id == item.Id ? ViewStates.Visible : ViewStates.Invisible;
            return view;
        }

        public void RemoveAt(int position)
        {
            Remove(GetItem(position));
        }

        /// <summary>
        /// An equal Id counts as contained even for a different Probe object; each call copies the
        /// list through Items, and an empty list returns false.
        /// </summary>
        public bool Contains(Probe probe)
        {
            foreach (var item in Items)
            {
                if (probe.Id == item.Id)
                    return true;
            }

            return false;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public TextView SubTitle;
            public ImageView Icon;
        }
    }
}
