/*
 * Lists paired Bluetooth gauges and runs discovery to mark them Online, Offline or NotPaired.
 * Tapping a device makes it the default and starts measuring. A long press opens a multi-select
 * mode that deletes entries and unpairs the bonded ones. BTReceiver is registered in OnStart and
 * unregistered in OnStop. It turns discovery broadcasts into IsSearching, the search icon, the
 * refresh spinner and per-device status. UpdateDevices rebuilds the list from bonded devices and
 * AdvancedUpdateDevices starts or stops a scan; Update runs both, in that order, from AfterInit.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using A1207Shared;
using GaugeMonitor.Adapters;
using GaugeMonitor.Classes;
using CoreLibrary;
using CoreLibrary.Utils;
using AbsListView = Android.Widget.AbsListView;
using Device = GaugeMonitor.Classes.Device;

namespace GaugeMonitor.Fragments
{
    public class ConnectivityFragment : AFragment
    {
        #region Fields

        /// <summary>
        /// This is null on hardware without Bluetooth, which is why the update methods check it
        /// before use.
        /// </summary>
        protected BluetoothAdapter     BtAdapter;
        protected FloatingActionButton SearchBtn;
        protected SwipeRefreshLayout   SwipeLayout;
        protected DeviceAdapter        Adapter;
        protected ListView             List;
        /// <summary>
        /// Set while the selection action mode is open. Item clicks and long clicks are ignored
        /// meanwhile.
        /// </summary>
        protected bool                 EditMode;
        /// <summary>
        /// Only BTReceiver sets this to true, when discovery actually starts. The methods here set
        /// it back to false only when they cancel a scan themselves.
        /// </summary>
        protected bool                 IsSearching;

        private BTReceiver             _btReceiver;

        #endregion

        #region Data

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = inflater.Inflate(Resource.Layout.fragment_connectivity, container, false);

            BtAdapter = BluetoothAdapter.DefaultAdapter;

            Adapter = new DeviceAdapter(Activity, new List<Device>());
            List = layout.FindViewById<ListView>(Android.Resource.Id.List);
            List.Adapter = Adapter;
            List.ItemClick += DeviceListItemClick;
            List.ItemLongClick += DeviceListItemLongClick;

            SwipeLayout = layout.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
            // A pull-to-refresh gesture follows the same path as the search button: it starts a
            // scan, or stops one already running.
            SwipeLayout.Refresh += (e, s) => AdvancedUpdateDevices();

            SearchBtn = layout.FindViewById<FloatingActionButton>(Resource.Id.fab_add_device);
            SearchBtn.Click += SearchBtnOnClick;

            // Created once per view. OnStart and OnStop register and unregister this same
            // instance.
            _btReceiver = new BTReceiver(this);

            return layout;
        }

        public override void OnStart()
        {
            var filter = new IntentFilter();
            filter.AddAction(BluetoothDevice.ActionFound);
            filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
            filter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);

            // Discovery start, finish and found events all come through this receiver, which
            // changes IsSearching, the search icon and the refresh spinner.
            Activity.RegisterReceiver(_btReceiver, filter);
            base.OnStart();
        }

        public override void OnStop()
        {
            Activity.UnregisterReceiver(_btReceiver);
            base.OnStop();
        }

        public void NotifyListUpdate()
        {
            Adapter?.NotifyDataSetChanged();
        }

        public void Update()
        {
            UpdateDevices();
            AdvancedUpdateDevices();
        }

        #endregion

        #region UI

        private void SearchBtnOnClick(object sender, EventArgs eventArgs)
        {
            // Auto search devices
            AdvancedUpdateDevices();
        }

        private void DeviceListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (EditMode) return;

            // Entries without an address are ignored. Otherwise the address is saved as the
            // default device before MainActivity starts measuring, so that step can read it from
            // settings. The activity must be a MainActivity.
            string address = Adapter.GetItem(e.Position).Address;
            if (address != null && !String.IsNullOrEmpty(address))
            {
                Log.Debug("Switch to device: " + address);
                Settings.SetString(A1207Shared.AppSettings.SET_DEFAULT_DEVICE, address);
                var parent = (MainActivity)Activity;
                parent.StartMeasuring();
            }
        }

        private void DeviceListItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (EditMode) return;

            // A long press switches the list into multi-select mode with ModeCallback handling the
            // action bar, and checks the pressed item as the first selection.
            List.ChoiceMode = ChoiceMode.MultipleModal;
            List.SetMultiChoiceModeListener(new ModeCallback(this));
            List.SetItemChecked(e.Position, true);
        }

        #endregion

        #region Utils

        /// <summary>
        /// Rebuilds the list from bonded devices only, all marked Offline until a scan sees them.
        /// Nothing happens if Bluetooth is missing or off.
        /// </summary>
        public void UpdateDevices()
        {
            if (BtAdapter != null)
            {
                if (BtAdapter.IsEnabled)
                {
                    if (BtAdapter.IsDiscovering)
                    {
                        // A running scan is cancelled so that its found events don't race with the
                        // list being cleared, and a new one may start before its finished event.
                        BtAdapter.CancelDiscovery();
                        IsSearching = false;
                    }

                    Adapter.Clear();
                    var btBondedDevices = BtAdapter.BondedDevices;
                    if (btBondedDevices.Count > 0)
                    {
                        foreach (var device in btBondedDevices)
                        {
                            AddItem(device, DeviceStatus.Offline);
                        }
                    }
                    // The list is rebuilt synchronously here, so any spinner left from a refresh
                    // gesture is stopped.
                    SwipeLayout.Refreshing = false;
                }
            }
        }

        /// <summary>
        /// Works as a toggle based on IsSearching. When idle it restarts discovery, but only with
        /// location permission; when searching it cancels. If Bluetooth is off, MainActivity is
        /// asked to request enabling it.
        /// </summary>
        public void AdvancedUpdateDevices()
        {
            // The spinner shows again when a scan starts; without a scan it would keep spinning.
            SwipeLayout.Refreshing = false;
            if (BtAdapter != null)
            {
                if (BtAdapter.IsEnabled)
                {
                    if (!IsSearching)
                    {
                        // Without location permission no scan is started.
                        if (Permissions.CheckAccessLocationPermission((CoreLibrary.Activity)Activity))
                        {
                            if (BtAdapter.IsDiscovering)
                            {
                                // A discovery not yet reported to the receiver is cancelled first,
                                // so StartDiscovery begins a fresh scan.
                                BtAdapter.CancelDiscovery();
                            }

                            BtAdapter.StartDiscovery();
                        }
                    }
                    else
                    {
                        // Cancelling leads to a discovery-finished broadcast, where the receiver
                        // resets IsSearching and the icon.
                        BtAdapter.CancelDiscovery();
                    }
                }
                else
                {
                    ((MainActivity)Activity).IntentEnableBT();
                }
            }
        }

        #endregion

        #region Overrides

        protected override void AfterInit()
        {
            if (View == null) return;

            // The list is reloaded and a scan started each time the page initializes. Without a
            // view there is nothing to fill.
            Update();
            base.AfterInit();
        }

        #endregion

        #region Protected members

        protected void UnpairDevice(BluetoothDevice device)
        {
            // Looks up removeBond through Java reflection on the device's class and invokes it
            // with no arguments.
            var m = device.Class.GetMethod("removeBond", null);
            m.Invoke(device, null);
        }

        protected void AddItem(BluetoothDevice device, DeviceStatus status)
        {
            // Only devices named "<filter>:<serial>" are listed. For example, "<filter>:0042"
            // becomes Name "<filter>" and Serial "0042". Extra colon-separated parts are ignored,
            // and unnamed devices or other prefixes are skipped.
            if (String.IsNullOrEmpty(device.Name)) return;

            string[] n = device.Name.Trim().Split(':');
            if (n.Length >= 2 && n[0] == Const.BT_FILTER_NAME)
            {
                Adapter.Add(new Device { Name = n[0], Serial = n[1], Address = device.Address, Status = status, BtDevice = device });
                NotifyListUpdate();
            }
        }

        protected void UpdateItem(BluetoothDevice device, DeviceStatus status)
        {
            // Matches by address. Devices that are not listed are left alone.
            var dev = Adapter.GetItem(device.Address);
            if (dev != null)
            {
                dev.Status = status;
                NotifyListUpdate();
            }
        }

        protected void ClearSelectionMode()
        {
            // Each checked position is unchecked before the choices are cleared.
            for (int i = 0; i < List.CheckedItemPositions.Size(); i++)
            {
                List.SetItemChecked(List.CheckedItemPositions.KeyAt(i), false);
            }
            List.ClearChoices();
            // The switch back to ChoiceMode.None is posted, so it runs after the current UI event
            // finishes.
            List.Post(() => List.ChoiceMode = ChoiceMode.None);
        }

        protected void DeleteSelectedItems()
        {
            Android.Util.SparseBooleanArray selected = List.CheckedItemPositions;

            // Keys come in ascending order and are walked from last to first. Removing a higher
            // position therefore never shifts a lower one still to be handled.
            for (int i = selected.Size() - 1; i >= 0; i--)
            {
                if (selected.ValueAt(i))
                {
                    var position = selected.KeyAt(i);
                    var item = Adapter.GetItem(position);
                    // Only devices still in the bonded set are unpaired. Every checked entry is
                    // removed from the list either way.
                    if (BtAdapter.BondedDevices.Contains(item.BtDevice))
                    {
                        UnpairDevice(item.BtDevice);
                    }
                    Adapter.RemoveAt(position);
                }
            }
            // The adapter is set again so the list redraws after the removals, and the selection
            // mode is then cleared.
            List.Adapter = Adapter;
            ClearSelectionMode();
        }

        #endregion

        #region Inner classes

        internal class ModeCallback : Java.Lang.Object, AbsListView.IMultiChoiceModeListener
        {
            private readonly ConnectivityFragment _fragment;

            public ModeCallback(ConnectivityFragment fragment)
            {
                _fragment = fragment;
            }

            /// <summary>
            /// The delete action removes the checked items and closes the action mode. Every other
            /// item is also reported as handled.
            /// </summary>
            public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
            {
                var itemId = item.ItemId;
                if (itemId == Resource.Id.menu_delete)
                {
                    _fragment.DeleteSelectedItems();
                    mode.Finish();
                    return true;
                }
                return true;
            }

            public bool OnCreateActionMode(ActionMode mode, IMenu menu)
            {
                mode.MenuInflater.Inflate(Resource.Menu.context_connectivity, menu);
                return true;
            }

            /// <summary>
            /// Closing the action mode leaves edit mode, clears the checks and shows the search
            /// button again.
            /// </summary>
            public void OnDestroyActionMode(ActionMode mode)
            {
                _fragment.ClearSelectionMode();
                _fragment.EditMode = false;
                _fragment.SearchBtn.Visibility = ViewStates.Visible;
            }

            /// <summary>
            /// Opening the action mode sets EditMode and hides the search button, so no scan can be
            /// started while items are selected.
            /// </summary>
            public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
            {
                _fragment.EditMode = true;
                _fragment.SearchBtn.Visibility = ViewStates.Gone;
                return true;
            }

            public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked)
            {
                var selectedCount = _fragment.List.CheckedItemCount;
                SetTitle(mode, selectedCount);
            }

            /// <summary>
            /// With nothing checked the title is cleared. Otherwise the count is formatted into
            /// format_selected, for example 3 selected items.
            /// </summary>
            private void SetTitle(ActionMode mode, int selectedCount)
            {
                if (selectedCount == 0)
                {
                    mode.Title = null;
                    return;
                }
                mode.Title = String.Format(_fragment.GetText(Resource.String.format_selected), selectedCount);
            }
        }

        internal class BTReceiver : BroadcastReceiver
        {
            private readonly ConnectivityFragment _fragment;
            /// <summary>
            /// Collects the devices seen in the current scan. It is cleared when discovery starts
            /// and read when it finishes.
            /// </summary>
            private readonly List<BluetoothDevice> _devices;

            public BTReceiver(ConnectivityFragment fragment)
            {
                _fragment = fragment;
                _devices = new List<BluetoothDevice>();
            }

            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action.Equals(BluetoothDevice.ActionFound))
                {
                    // A device has been found
                    var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    // A found device that is already listed is shown as Online if it is bonded,
                    // otherwise as NotPaired.
                    bool isPaired = _fragment.BtAdapter.BondedDevices.Contains(device);
                    // A device not yet listed is offered to AddItem as NotPaired, even if it is
                    // bonded. AddItem still drops it if its name does not match.
                    if (!_fragment.Adapter.Contains(device))
                    {
                        _fragment.AddItem(device, DeviceStatus.NotPaired);
                    }
                    else
                    {
                        _fragment.UpdateItem(device, isPaired ? DeviceStatus.Online : DeviceStatus.NotPaired);
                    }
                    // The device is recorded as seen whether or not it made it into the list.
                    _devices.Add(device);
                }
                else if (intent.Action.Equals(BluetoothAdapter.ActionDiscoveryStarted))
                {
                    _devices.Clear();
                    _fragment.SearchBtn.SetImageDrawable(ContextCompat.GetDrawable(_fragment.Activity, Resource.Drawable.ic_stop_search));
                    _fragment.SwipeLayout.Refreshing = true;
                    _fragment.IsSearching = true;
                }
                else if (intent.Action.Equals(BluetoothAdapter.ActionDiscoveryFinished))
                {
                    _fragment.SearchBtn.SetImageDrawable(ContextCompat.GetDrawable(_fragment.Activity, Resource.Drawable.ic_search));
                    _fragment.SwipeLayout.Refreshing = false;
                    _fragment.IsSearching = false;

                    // When a scan ends, listed devices it did not see are marked Offline if
                    // bonded and NotPaired if not.
                    for (int i = 0; i < _fragment.Adapter.Count; i++)
                    {
                        var device = _fragment.Adapter.GetItem(i);
                        if (!Contains(device))
                        {
                            bool isPaired = _fragment.BtAdapter.BondedDevices.Contains(device.BtDevice);
                            _fragment.UpdateItem(device.BtDevice, isPaired ? DeviceStatus.Offline : DeviceStatus.NotPaired);
                        }
                    }
                }
            }

            private bool Contains(Device device)
            {
                foreach (var d in _devices)
                {
                    if (d.Address == device.Address)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion
    }
}
