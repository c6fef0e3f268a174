/*
 * Lists saved Bscan records, each with a creation time, a title and an optional file name. Each
 * row shows the creation date and time as its title and the record's Title beneath it. RemoveAt
 * first deletes the record's file through BscanAdapterItem.Clear and only then drops the item from
 * the adapter. Rows are recycled through a ViewHolder kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using A1207Shared.Utils;

namespace GaugeMonitor.Adapters
{
    /// <summary>
    /// Контейнер для передачи данных адаптеру
    /// </summary>
    public class BscanAdapterItem
    {
        public DateTime CreateTime;
        public string FileName;
        public string Title;

	    /// <summary>
	    /// Deletes the file whose path FileHelper.GetBscanPath builds from FileName; a null or
	    /// empty FileName deletes nothing. File.Delete does not throw when the file is already
	    /// gone.
	    /// </summary>
	    public void Clear()
	    {
		    if (!string.IsNullOrEmpty(FileName))
		    {
			    File.Delete(FileHelper.GetBscanPath(FileName));  
            }
	    }
    }

    /// <summary>
    /// Адаптер для списка измерений
    /// </summary>
    public class BscanAdapter : ArrayAdapter<BscanAdapterItem>
    {
        /// <summary>
        /// Set only by the constructor that takes a context and a list; every other constructor
        /// leaves it null.
        /// </summary>
        protected readonly Activity Activity;

        public BscanAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public BscanAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public BscanAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public BscanAdapter(Context context, int textViewResourceId, BscanAdapterItem[] objects) : base(context, textViewResourceId, objects) { }
        public BscanAdapter(Context context, int resource, int textViewResourceId, BscanAdapterItem[] objects) : base(context, resource, textViewResourceId, objects) { }
        public BscanAdapter(Context context, int textViewResourceId, IList<BscanAdapterItem> objects) : base(context, textViewResourceId, objects) { }
        public BscanAdapter(Context context, int resource, int textViewResourceId, IList<BscanAdapterItem> objects) : base(context, resource, textViewResourceId, objects) { }
        public BscanAdapter(Context context, IList<BscanAdapterItem> objects) : base(context, 0, objects)
        {
            // The context must be an Activity, otherwise this cast throws InvalidCastException.
            Activity = (Activity)context;
        }

        public IList<BscanAdapterItem> Items
        {
            get
            {
                var items = new List<BscanAdapterItem>();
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
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_bsc_item, parent, false);

                var viewHolder = new ViewHolder
                {
                    Title = view.FindViewById<TextView>(Resource.Id.tw_title),
                    SubTitle = view.FindViewById<TextView>(Resource.Id.tw_sub_title)
                };

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            var vh = (ViewHolder) view.Tag;
            // Date and time use the current culture's short formats, joined by a single space.
            vh.Title.Text = item.CreateTime.ToShortDateString() + " " + item.CreateTime.ToShortTimeString();
            vh.SubTitle.Text = item.Title;
            return view;
        }

        public void RemoveAt(int position)
        {
            var item = GetItem(position);
            // The file is deleted before the item leaves the list, so if deletion throws, the item
            // stays in the adapter.
            item.Clear();
            
	        Remove(item);
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public TextView SubTitle;
        }
    }
}
