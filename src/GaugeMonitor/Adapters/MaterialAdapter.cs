/*
 * Shows materials with a translated title, a formatted velocity and a mark on the material
 * currently chosen in AppSettings. The measure unit is read once in the constructor. GetView uses
 * that unit to choose the metric or inch label, the conversion and the number of decimals for each
 * row. Contains and Items both work on snapshot copies of the adapter's contents.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CoreLibrary.Utils;
using EVROLIN;
using EVROLIN.Utils;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Адаптер для списка материалов
    /// </summary>
    public class MaterialAdapter : ArrayAdapter<Material>
    {
        private readonly Activity _activity;

        /// <summary>
        /// Set only by the context-and-list constructor, so a unit change in settings is not picked
        /// up until a new adapter is built.
        /// </summary>
        private readonly MeasureUnit _unit; // Кэшируем значение

        public MaterialAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public MaterialAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public MaterialAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }

        public MaterialAdapter(Context context, int textViewResourceId, Material[] objects) : base(context, textViewResourceId, objects) { }

        public MaterialAdapter(Context context, int resource, int textViewResourceId, Material[] objects) : base(context, resource, textViewResourceId, objects) { }

        public MaterialAdapter(Context context, int textViewResourceId, IList<Material> objects) : base(context, textViewResourceId, objects) { }

        public MaterialAdapter(Context context, int resource, int textViewResourceId, IList<Material> objects) : base(context, resource, textViewResourceId, objects) { }

        public MaterialAdapter(Context context, IList<Material> objects) : base(context, 0, objects)
        {
            // Requires an Activity, because the text lookups in GetView go through it; any other
            // context makes this cast throw.
            _activity = (Activity) context;
            _unit = AppSettings.Unit;
        }

        public IList<Material> Items
        {
            get
            {
                var items = new List<Material>();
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
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_mat_item, parent, false);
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
            var measure = _activity.GetText(Resource.String.ms_velocity);
            var value = item.Value;
            // Metric is the default. For MeasureUnit.Inch the next block replaces the label,
            // converts the value with VelocityMetricToAmerican and switches the decimal count, so
            // the item's stored Value itself stays metric.
            var digits = Const.DEFAULT_DECIMALS_VELOCITY_METRIC;

            if (_unit == MeasureUnit.Inch)
            {
                measure = _activity.GetText(Resource.String.i_velocity);
                value = MathHelper.VelocityMetricToAmerican(item.Value);
                digits = Const.DEFAULT_DECIMALS_VELOCITY_AMERICAN;
            }

            var vh = (ViewHolder) view.Tag;
            vh.Title.Text = Translator.TranslateMaterial(_activity, item.Title);
            vh.SubTitle.Text = MathHelper.FormatNumber(value, digits) + " " + measure;

            // Read on every GetView call rather than cached, so a redraw moves the mark after the
            // chosen material changes; materials are matched by Id, not by reference.
            var material = AppSettings.Material;
            vh.Icon.Visibility = material.Id == item.Id ? ViewStates.Visible : ViewStates.Invisible;
            return view;
        }

        public void RemoveAt(int position)
        {
            Remove(GetItem(position));
        }

        /// <summary>
        /// Matches by Id, so a different Material object with the same Id counts as contained; each
        /// call copies the list through Items before scanning it.
        /// </summary>
        public bool Contains(Material material)
        {
            foreach (var item in Items)
            {
                if (material.Id == item.Id)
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
