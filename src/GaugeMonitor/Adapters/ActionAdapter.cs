/*
 * Shows a list of action items as image-only rows. GetView inflates the row layout only when no
 * recycled view is passed in, keeps its ImageView in a ViewHolder stored in the view's Tag, and
 * sets the image from each item's DrawableId. Items returns a copied snapshot of the current
 * contents, and RemoveAt removes by index through the base adapter's Remove.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Адаптер для списка действий
    /// </summary>
    public class ActionAdapter : ArrayAdapter<ActionAdapterItem>
    {
        public ActionAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public ActionAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public ActionAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }

        public ActionAdapter(Context context, int textViewResourceId, ActionAdapterItem[] objects) : base(context, textViewResourceId, objects) { }

        public ActionAdapter(Context context, int resource, int textViewResourceId, ActionAdapterItem[] objects) : base(context, resource, textViewResourceId, objects) { }

        public ActionAdapter(Context context, int textViewResourceId, IList<ActionAdapterItem> objects) : base(context, textViewResourceId, objects) { }

        public ActionAdapter(Context context, int resource, int textViewResourceId, IList<ActionAdapterItem> objects) : base(context, resource, textViewResourceId, objects) { }

        /// <summary>
        /// The 0 text view id is not used for rendering, because the overridden GetView inflates
        /// its own row layout.
        /// </summary>
        public ActionAdapter(Context context, IList<ActionAdapterItem> objects) : base(context, 0, objects) { }

        /// <summary>
        /// Builds a new list on every call, so adding to or removing from the result does not
        /// change the adapter; use RemoveAt or the base methods for that.
        /// </summary>
        public IList<ActionAdapterItem> Items
        {
            get
            {
                List<ActionAdapterItem> items = new List<ActionAdapterItem>();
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
                // attachToRoot is false because the list view adds the returned row itself.
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_act_item, parent, false);
                var viewHolder = new ViewHolder
                {
                    Image = view.FindViewById<ImageView>(Resource.Id.image)
                };

                // The holder lives in Tag so that a recycled view passed back as oldView skips
                // FindViewById; it derives from Java.Lang.Object because Tag holds a Java object.
                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            ((ViewHolder)view.Tag).Image.SetImageResource(item.DrawableId);
            return view;
        }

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
