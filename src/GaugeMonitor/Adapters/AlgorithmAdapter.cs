/*
 * Holds algorithm entries, each a type and two drawable ids, and shows each entry as an image-only
 * row. GetView reuses recycled rows through a ViewHolder kept in the view's Tag and sets the image
 * to CheckedDrawableId for every row. Items returns a snapshot copy, and RemoveAt removes by
 * index.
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
    /// Контейнер для передачи данных адаптеру
    /// </summary>
    public class AlgorithmAdapterItem
    {
        public AlgorithmType Type;
        /// <summary>
        /// GetView never reads this id; every row shows CheckedDrawableId instead.
        /// </summary>
        public int DrawableId;
        public int CheckedDrawableId;

    }

    /// <summary>
    /// Адаптер для списка алгоритмов
    /// </summary>
    public class AlgorithmAdapter : ArrayAdapter<AlgorithmAdapterItem>
    {
        public AlgorithmAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public AlgorithmAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public AlgorithmAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }

        public AlgorithmAdapter(Context context, int textViewResourceId, AlgorithmAdapterItem[] objects) : base(context, textViewResourceId, objects) { }

        public AlgorithmAdapter(Context context, int resource, int textViewResourceId, AlgorithmAdapterItem[] objects) : base(context, resource, textViewResourceId, objects) { }

        public AlgorithmAdapter(Context context, int textViewResourceId, IList<AlgorithmAdapterItem> objects) : base(context, textViewResourceId, objects) { }

        public AlgorithmAdapter(Context context, int resource, int textViewResourceId, IList<AlgorithmAdapterItem> objects) : base(context, resource, textViewResourceId, objects) { }

        /// <summary>
        /// Passes 0 as the text view id; the overridden GetView inflates its own layout, so the id
        /// is not used for rendering.
        /// </summary>
        public AlgorithmAdapter(Context context, IList<AlgorithmAdapterItem> objects) : base(context, 0, objects) { }

        /// <summary>
        /// Fills a fresh list by calling GetItem for each index from 0 to Count - 1; an empty
        /// adapter yields an empty list.
        /// </summary>
        public IList<AlgorithmAdapterItem> Items
        {
            get
            {
                var items = new List<AlgorithmAdapterItem>();
                for (var i = 0; i < Count; i++)
                {
                    items.Add(GetItem(i));
                }

                return items;
            }
        }

        public override View GetView(int position, View oldView, ViewGroup parent)
        {
            var view = oldView;
            // A null oldView means there is no row to recycle, so the layout is inflated and its
            // ImageView is cached in a ViewHolder set as the view's Tag.
            if (view == null)
            {
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_algo_item, parent, false);
                var viewHolder = new ViewHolder
                {
                    Image = view.FindViewById<ImageView>(Resource.Id.image)
                };

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            ((ViewHolder)view.Tag).Image.SetImageResource(item.CheckedDrawableId);
            return view;
        }

        /// <summary>
        /// Looks up the item at position and removes it by reference through the base Remove; an
        /// out-of-range position fails inside GetItem.
        /// </summary>
        public void RemoveAt(int position)
        {
            Remove(GetItem(position));
        }

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView Image;
        }
    }
}
