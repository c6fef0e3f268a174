/*
 * Shows Bluetooth devices as rows with a name, a serial and a colored status label, and offers
 * lookups by MAC address. While rendering, GetView compares each device's Address with the
 * connected-device address saved in Settings. When the service is connected and the two match, it
 * writes Connected into the device's Status before drawing it. GetColorFromStatus turns the status
 * into the label's background color. GetItem(string) and the Contains overloads scan the list
 * linearly and compare Address strings with ==.
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Content;
using A1207Shared;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CoreLibrary;
using GaugeMonitor.Classes;
using Color = Android.Graphics.Color;
using DeviceStatus = A1207Shared.DeviceStatus;
using Device = GaugeMonitor.Classes.Device;

namespace GaugeMonitor.Adapters
{
    public class DeviceAdapter : ArrayAdapter<Device>
    {
        public DeviceAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public DeviceAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public DeviceAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId) { }
        public DeviceAdapter(Context context, int textViewResourceId, Device[] objects) : base(context, textViewResourceId, objects) { }
        public DeviceAdapter(Context context, int resource, int textViewResourceId, Device[] objects) : base(context, resource, textViewResourceId, objects) { }
        public DeviceAdapter(Context context, int textViewResourceId, IList<Device> objects) : base(context, textViewResourceId, objects) { }
        public DeviceAdapter(Context context, int resource, int textViewResourceId, IList<Device> objects) : base(context, resource, textViewResourceId, objects) { }
        /// <summary>
        /// The 0 text view id goes unused because GetView inflates its own row layout.
        /// </summary>
        public DeviceAdapter(Context context, IList<Device> objects) : base(context, 0, objects) { }

        public override View GetView(int position, View oldView, ViewGroup parent)
        {
            var view = oldView;
            if (view == null)
            {
                view = LayoutInflater.From(Context).Inflate(Resource.Layout.ade_dev_item, parent, false);
                var viewHolder = new ViewHolder
                {
                    Title = view.FindViewById<TextView>(Resource.Id.tw_title),
                    SubTitle = view.FindViewById<TextView>(Resource.Id.tw_sub_title),
                    Status = view.FindViewById<TextView>(Resource.Id.tw_status)
                };

                view.Tag = viewHolder;
            }

            // Заполняем айтем данными
            var item = GetItem(position);
            var vh = (ViewHolder)view.Tag;
            vh.Title.Text = item.Name;
            vh.SubTitle.Text = item.Serial;

            // Read on every GetView call, so a changed connection appears once the list is
            // redrawn; the empty default matches no device that has a non-empty Address.
            var address = Settings.GetString(A1207Shared.AppSettings.SET_CONNECTED_DEVICE, "");
            if (MainApplication.IsServiceConnected && address == item.Address)
            {
                // The Device object itself is changed, so later readers of its Status also see
                // Connected.
                item.Status = DeviceStatus.Connected;
            }
            // The label shows the enum member name, for example Connected.
            vh.Status.Text = item.Status.ToString();
            vh.Status.SetBackgroundColor(GetColorFromStatus(item.Status));
            return view;
        }

        public void RemoveAt(int position)
        {
            Remove(GetItem(position));
        }

        /// <summary>
        /// Returns the first device whose Address equals macAddress, or null when none does; == on
        /// strings is ordinal and case-sensitive, so the address must use the same letter case as
        /// the stored one.
        /// </summary>
        public Device GetItem(string macAddress)
        {
            for (int i = 0; i < Count; i++)
            {
                var item = GetItem(i);
                if (macAddress == item.Address)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Проверяет, содержится ли переданное устройство в списке устройств
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool Contains(BluetoothDevice device)
        {
            // A null device throws on the first comparison; on an empty adapter the loop never
            // runs and the method returns false without reading it.
            for (int i = 0; i < Count; i++)
            {
                var item = GetItem(i);
                if (device.Address == item.Address)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Проверяет, содержится ли переданное устройство в списке устройств
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool Contains(Device device)
        {
            for (int i = 0; i < Count; i++)
            {
                var item = GetItem(i);
                if (device.Address == item.Address)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same scan as GetItem(string), but it reports only whether a match exists.
        /// </summary>
        public bool Contains(string macAddress)
        {
            for (int i = 0; i < Count; i++)
            {
                var item = GetItem(i);
                if (macAddress == item.Address)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each known status to a color: NotPaired is coral, Offline is opaque gray (128, 128,
        /// 128), Online is dodger blue and Connected is lime green; any other value falls through
        /// to transparent, which leaves the label without a background.
        /// </summary>
        protected Color GetColorFromStatus(DeviceStatus status)
        {
            switch (status)
            {
                case DeviceStatus.NotPaired:
                    return Color.Coral;
                case DeviceStatus.Offline:
                    return Color.Argb(255, 128, 128, 128);
                case DeviceStatus.Online:
                    return Color.DodgerBlue;
                case DeviceStatus.Connected:
                    return Color.LimeGreen;
            }

            return Color.Transparent;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView Title;
            public TextView SubTitle;
            public TextView Status;
        }
    }
}
