/*
 * Main screen of the gauge app: it hosts five pages in a view pager, loads and saves the shared
 * measurement data, and drives the Bluetooth link to the measuring device. A device address comes
 * from saved settings or from an NFC tag. StartMeasuring either connects to it straight away or
 * first pairs with it on a pool thread. Incoming packets reach only the fragment of the current
 * tab through UpdateParameters. The nested broadcast receiver is registered in OnStart and
 * unregistered in OnStop. It reacts to Bluetooth being switched off and answers pairing requests
 * with a fixed PIN.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GaugeMonitor.Adapters;
using GaugeMonitor.Controls;
using GaugeMonitor.Fragments;
using GaugeMonitor.Utils;
using A1207Shared;
using A1207Shared.Utils;
using CoreLibrary;
using CoreLibrary.Utils;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using FileHelper = GaugeMonitor.Utils.FileHelper;

namespace GaugeMonitor
{
	/// <summary>
	/// SingleTask keeps one instance, so later NFC discoveries of the app's MIME type arrive
	/// through OnNewIntent rather than starting a new activity.
	/// </summary>
	[Activity(MainLauncher = true
	          , ResizeableActivity = false
	          , ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Locale
	          , LaunchMode = LaunchMode.SingleTask)]
	[IntentFilter(new[] {NfcAdapter.ActionNdefDiscovered},
	              Categories = new[] {"android.intent.category.DEFAULT"},
	              DataMimeType = Const.NFC_MIMETYPE)]
	public class MainActivity : Activity
	{
		/// <summary>
		/// Текущая вкладка
		/// </summary>
		public Page CurrentTab { get; protected set; }

		// Fields are set in OnCreate and OnCreateOptionsMenu; _menu and _batteryItem stay null
		// until the menu is inflated, so code using them checks for null.
		Toolbar _toolbar;
		CustomViewPager _viewPager;
		IMenu _menu;
		IMenuItem _batteryItem;

		BTStateReceiver _btReceiver;

		// MAX_PAIRING_TIME is in seconds and TIME_CHECK in milliseconds; together they allow about
		// 10 s / 100 ms = 100 polls of a pairing attempt.
		const int MAX_PAIRING_TIME = 10;
		const int TIME_CHECK = 100;

		ViewPagerAdapter _pageAdapter;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.activity_main);

			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);

			_viewPager = FindViewById<CustomViewPager>(Resource.Id.pager);
			SetupViewPager(_viewPager);

			// The receiver is created once here but registered per OnStart/OnStop cycle.
			_btReceiver = new BTStateReceiver(this);
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Загрузка сохранённых данных
			if (Permissions.CheckStoragePermission(this) && MainApplication.CurrentData == null)
			{
				// Data is loaded only once per process: if CurrentData is already set, the file is
				// not read again.
				MainApplication.CurrentData = FileHelper.LoadDataFromFile();
			}

			// Without storage permission, or with no readable file, a fresh MeasureData is used so
			// CurrentData is never null afterwards.
			if (MainApplication.CurrentData == null)
				MainApplication.CurrentData = new MeasureData();

			// Проверка доступа к блютус адаптеру
			if (!BtAdapter.IsEnabled)
			{
				// Measuring is not started here; OnActivityResult makes the same
				// NFC-or-InitMeasuring choice once the Enable request returns Ok.
				IntentEnableBT();
			}
			else
			{
				if (IsNFCIntent(Intent))
					HandleNFCIntent(Intent);
				else
					InitMeasuring();
			}

			IntentFilter filter = new IntentFilter();
			filter.AddAction(BluetoothAdapter.ActionStateChanged);
			filter.AddAction(BluetoothDevice.ActionPairingRequest);
			// Must stay paired with UnregisterReceiver in OnStop.
			RegisterReceiver(_btReceiver, filter);
		}

		protected override void OnResume()
		{
			base.OnResume();

			GaugeMonitor.Utils.AppSettings.CheckAllPermissions(this);
		}

		protected override void OnStop()
		{
			UnregisterReceiver(_btReceiver);

			// Сохраняем данные
			if (Permissions.CheckStoragePermission(this) && MainApplication.CurrentData != null)
			{
				// Saving happens on every stop, so data survives the process being killed in the
				// background.
				FileHelper.SaveMeasureData(MainApplication.CurrentData);
			}

			base.OnStop();
		}

		protected override void OnDestroy()
		{
			// The measuring service is torn down only when the activity is destroyed, not when it
			// is stopped.
			MainApplication.DisposeService();
			base.OnDestroy();
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);

			// Non-NFC intents are ignored here, so a relaunch does not restart measuring.
			if (IsNFCIntent(intent))
				HandleNFCIntent(intent);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			_menu = menu;
			MenuInflater.Inflate(Resource.Menu.main, _menu);

			_batteryItem = _menu.FindItem(Resource.Id.item_battery);
			// Until the first packet arrives, the icon shows the level from Helper;
			// UpdateParameters later replaces it with the packet's level.
			_batteryItem.SetIcon(GuiHelper.GetBatteryIcon(Helper.GetBatteryLevel()));

			if (_viewPager != null)
			{
				// The pager may already show a page when the menu is built, so the check marks are
				// synced here.
				CheckMenuItem((Page)_viewPager.CurrentItem);
			}

			return base.OnCreateOptionsMenu(_menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.item_settings:
					// Only the pager is moved here; check marks and CurrentTab are updated by
					// ViewPagerOnPageSelected.
					SelectTab(Page.Settings);
					return true;
				case Resource.Id.item_ascan:
					SelectTab(Page.Ascan);
					return true;
				case Resource.Id.item_bscan:
					SelectTab(Page.Bscan);
					return true;
				case Resource.Id.item_digit:
					SelectTab(Page.Digit);
					return true;
				case Resource.Id.item_connectivity:
					SelectTab(Page.Connectivity);
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Other request codes are passed on to the base class untouched.
			if (requestCode == (int) BluetoothAction.Enable)
			{
				if (resultCode == Result.Ok)
				{
					if (IsNFCIntent(Intent))
						HandleNFCIntent(Intent);
					else
						InitMeasuring();
				}
				else
				{
					Toast.MakeText(this, Resource.String.err_bluetooth_enable, ToastLength.Long).Show();
				}
			}

			base.OnActivityResult(requestCode, resultCode, data);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			switch (requestCode)
			{
				// All is treated as required permissions: any single denial closes the activity.
				case (int) PermissionRequest.All:
				{
					foreach (var result in grantResults)
					{
						if (result == Permission.Denied)
						{
							Toast.MakeText(this, Resource.String.err_permissions, ToastLength.Long).Show();
							Finish();

							return;
						}
					}
				}
					break;
				// Storage: data is reloaded once it is granted.
				case (int) PermissionRequest.Storage:
				{
					// Only the first result is checked, since the Storage request is handled as a
					// single permission.
					if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
					{
						// Without a readable file the data of this session stay.
						MainApplication.CurrentData = FileHelper.LoadDataFromFile() ?? MainApplication.CurrentData;
					}
				}
					break;
			}

			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		public void UpdateParameters(Packet packet)
		{
			// Only the visible tab gets the packet; CurrentTab is the enum default until the first
			// PageSelected event fires.
			var frag = _pageAdapter.GetItem((int)CurrentTab) as AFragment;
			frag?.Measure(packet);

			_batteryItem?.SetIcon(GuiHelper.GetBatteryIcon(packet.BatteryLevel));
		}

		public void SelectTab(Page page)
		{
			// Page values are used directly as pager positions, so their order must match the
			// pages added in SetupViewPager.
			_viewPager?.SetCurrentItem((int) page, true);
		}

		public void InitMeasuring()
		{
			// Guards against starting a second service; in debug mode no device connection is made
			// at all.
			if (MainApplication.HasService || A1207Shared.AppSettings.IsDebugEnabled)
				return;

			MainApplication.InitService(this);
			StartMeasuring();
		}

		public void StartMeasuring()
		{
			if (A1207Shared.AppSettings.IsDebugEnabled)
			{
				Toast.MakeText(this, Resource.String.err_debug, ToastLength.Short).Show();
				return;
			}

			string mac = Settings.GetString(A1207Shared.AppSettings.SET_DEFAULT_DEVICE, "");

			// An empty or malformed saved address sends the user to the Connectivity page to
			// choose a device.
			if (!string.IsNullOrEmpty(mac) && BluetoothAdapter.CheckBluetoothAddress(mac))
			{
				BluetoothDevice device = BtAdapter.GetRemoteDevice(mac);

				if (!MainApplication.HasService)
					MainApplication.InitService(this);

				// Skips reconnecting when the service already has a link to this same address.
				if (MainApplication.IsServiceConnected && MainApplication.Service.IsConnectedTo(mac))
				{
					// Устройство уже подключено
					return;
				}

				ShowLoading(GetText(Resource.String.connecting));

				// Pairing blocks while polling, so it runs on a pool thread; bonded devices
				// connect directly.
				if (!BtAdapter.BondedDevices.Contains(device))
					ThreadPool.QueueUserWorkItem(PerformPairing, device);
				else
					MainApplication.Service.Connect(mac);
			}
			else
			{
				SelectTab(Page.Connectivity);
			}
		}

		public void CancelMeasuring()
		{
			if (!MainApplication.HasService)
				return;
			
			MainApplication.Service.Stop(false);
		}

		public void UpdateConnectivityList()
		{
			var frag = _pageAdapter.GetItem((int)Page.Connectivity) as ConnectivityFragment;
			frag?.Update();
		}

		/// <summary>
		/// Создание пары с БИ
		/// </summary>
		/// <param name="state">BluetoothDevice</param>
		protected void PerformPairing(object state)
		{
			// Runs on a thread-pool thread, so all UI work below goes through RunOnUiThread.
			var device = (BluetoothDevice) state;

			try
			{
				device.CreateBond();
			}
			catch (Exception ex)
			{
				Log.Debug(ex.Message);

				RunOnUiThread(() =>
				{
					OnConnectionError();
					Toast.MakeText(this, Resource.String.err_pairing, ToastLength.Short).Show();
				});

				return;
			}

			DateTime start = DateTime.Now;

			// The bond state is polled rather than awaited; the timeout is checked before each
			// sleep, so the wait can run slightly past MAX_PAIRING_TIME.
			while (device.BondState != Bond.Bonded)
			{
				double totalSecs = (DateTime.Now - start).TotalSeconds;

				if (totalSecs > MAX_PAIRING_TIME)
				{
					RunOnUiThread(() =>
					{
						OnConnectionError();
						Toast.MakeText(this, Resource.String.err_pairing, ToastLength.Short).Show();
					});

					return;
				}

				Thread.Sleep(TIME_CHECK);
			}

			// Соединяемся с устройством
			MainApplication.Service.Connect(device.Address);
		}

		/// <summary>
		/// Обновление состояния меню
		/// </summary>
		protected void CheckMenuItem(Page page)
		{
			// Called before the menu is inflated when the first page is selected, so a null menu
			// is skipped.
			if (_menu == null)
				return;

			// Меню А-скан
			var item = _menu.FindItem(Resource.Id.item_ascan);
			item.SetChecked(page == Page.Ascan);
			// A checked item shows the plain drawable, and unchecked items show the "_selected"
			// variant.
			item.SetIcon(item.IsChecked ? Resource.Drawable.waveA : Resource.Drawable.waveA_selected);

			// Меню B-скан
			item = _menu.FindItem(Resource.Id.item_bscan);
			item.SetChecked(page == Page.Bscan);
			item.SetIcon(item.IsChecked ? Resource.Drawable.waveSS : Resource.Drawable.waveSS_selected);

			// Меню Цифра
			item = _menu.FindItem(Resource.Id.item_digit);
			item.SetChecked(page == Page.Digit);
			item.SetIcon(item.IsChecked ? Resource.Drawable.waveDigit : Resource.Drawable.waveDigit_selected);

			// Меню Соединение
			item = _menu.FindItem(Resource.Id.item_connectivity);
			item.SetChecked(page == Page.Connectivity);
			item.SetIcon(item.IsChecked ? Resource.Drawable.connection_icon : Resource.Drawable.connection_icon_selected);

			// Меню Настроик
			item = _menu.FindItem(Resource.Id.item_settings);
			item.SetChecked(page == Page.Settings);
			item.SetIcon(item.IsChecked ? Resource.Drawable.settings : Resource.Drawable.settings_selected);
		}

		/// <summary>
		/// Создание меню страниц
		/// </summary>
		/// <param name="viewPager"></param>
		protected void SetupViewPager(ViewPager viewPager)
		{
			_pageAdapter = new ViewPagerAdapter(SupportFragmentManager);

			_pageAdapter.AddPage(Page.Digit, new ViewPageInfo
			{
				Fragment = new DigitFragment()
			});

			_pageAdapter.AddPage(Page.Ascan, new ViewPageInfo
			{
				Fragment = new AscanFragment()
			});

			_pageAdapter.AddPage(Page.Bscan, new ViewPageInfo
			{
				Fragment = new BscanFragment()
			});

			_pageAdapter.AddPage(Page.Connectivity, new ViewPageInfo
			{
				Fragment = new ConnectivityFragment()
			});

			_pageAdapter.AddPage(Page.Settings, new ViewPageInfo
			{
				Fragment = new SettingsFragment()
			});

			viewPager.Adapter = _pageAdapter;

			// Оставляем все вкладки инициализированными для плавной прокрутки
			viewPager.OffscreenPageLimit = _pageAdapter.Count;

			viewPager.PageSelected += ViewPagerOnPageSelected;
		}

		/// <summary>
		/// Извлечение MAC-адреса подключаемого устройства из интента
		/// </summary>
		private void HandleNFCIntent(Intent intent)
		{
			// Obtain the entire NDEF message.
			var rawMsgs = intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages);

			if (rawMsgs != null)
			{
				// The parcelables are cast to NdefMessage one by one, because the extra is
				// returned as a generic array.
				var msgs = new NdefMessage[rawMsgs.Length];

				for (int i = 0; i < rawMsgs.Length; i++)
				{
					msgs[i] = (NdefMessage) rawMsgs[i];
				}

				foreach (var ndefMessage in msgs)
				{
					var records = ndefMessage.GetRecords();

					if (records != null && records.Length > 0)
					{
						// Only the first record of each message is read.
						var record = records[0];
						var rawPayload = record.GetPayload();

						if (rawPayload == null)
							continue;

						var payload = Encoding.ASCII.GetString(rawPayload);
						// The address is the text after the first "//": "abc//AA:BB:CC:DD:EE:FF"
						// gives parts[1] = "AA:BB:CC:DD:EE:FF", and any further "//" segments are
						// ignored. CheckBluetoothAddress accepts only uppercase hex.
						var parts = payload.Split(new [] {"//"}, StringSplitOptions.None);

						if (parts.Length < 2 || !BluetoothAdapter.CheckBluetoothAddress(parts[1]))
						{
							Log.Info("NFC record has no valid device address");
							continue;
						}

						var mac = parts[1];

						Log.Info("NFC device found: " + mac);

						// The tag's address becomes the default device, so StartMeasuring, which
						// reads that setting, connects to it.
						Settings.SetString(A1207Shared.AppSettings.SET_DEFAULT_DEVICE, mac);

						StartMeasuring();

						// The first message with a valid address wins; later messages are not
						// examined.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Действия при не установлении связи
		/// </summary>
		protected void OnConnectionError()
		{
			// Callers invoke this on the UI thread, since it changes views.
			SelectTab(Page.Connectivity);
			HideLoading();
		}

		/// <summary>
		/// Событие отображения фрагмента
		/// </summary>
		void ViewPagerOnPageSelected(object sender, ViewPager.PageSelectedEventArgs eventArgs)
		{
			// The pager position is cast back to Page, the reverse of SelectTab.
			CurrentTab = (Page)eventArgs.Position;

			var item = _pageAdapter.GetItem((int) CurrentTab);

			Log.Debug("Page selected: " + item.Class);

			// Only AFragment and SettingsFragment have Init; the Connectivity page is skipped
			// unless it derives from AFragment.
			if (item is AFragment)
			{
				((AFragment)item).Init();
			}
			else if (item is SettingsFragment)
			{
				((SettingsFragment)item).Init();
			}

			CheckMenuItem(CurrentTab);
		}

		/// <summary>
		/// Ресивер состояния Bluetooth
		/// </summary>
		internal class BTStateReceiver : BroadcastReceiver
		{
			private readonly MainActivity _activity;

			public BTStateReceiver(MainActivity activity)
			{
				_activity = activity;
			}

			public override void OnReceive(Context context, Intent intent)
			{
				if (intent.Action.Equals(BluetoothAdapter.ActionStateChanged))
				{
					// Missing extras fall back to None, which the switch ignores.
					BluetoothState state = (BluetoothState) intent.GetIntExtra(BluetoothAdapter.ExtraState, (int) BluetoothState.None);

					switch (state)
					{
						case BluetoothState.Off:
						{
							Toast.MakeText(context, Resource.String.lbl_reset_bluetooth_state, ToastLength.Short).Show();
							// Switching Bluetooth off while the activity is started triggers a new
							// request to enable it.
							_activity.IntentEnableBT();
						}
							break;
					}
				}
				else if (intent.Action.Equals(BluetoothDevice.ActionPairingRequest))
				{
					BluetoothDevice device = (BluetoothDevice) intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);

					// Taken before queuing, so the timeout counts from when the broadcast arrived.
					DateTime start = DateTime.Now;
					// Pairing requests are answered with a fixed PIN, retrying SetPin every
					// TIME_CHECK ms for at most MAX_PAIRING_TIME seconds. The retries run on a pool
					// thread, so the main thread is not blocked while they wait.
					byte[] pin = (new ASCIIEncoding()).GetBytes(Const.DEVICE_PIN);

					// Each pairing broadcast starts its own retry loop; the loop stops when SetPin
					// succeeds or time runs out.
					ThreadPool.QueueUserWorkItem(state =>
					{
						while (!device.SetPin(pin))
						{
							double totalSecs = (DateTime.Now - start).TotalSeconds;

							if(totalSecs > MAX_PAIRING_TIME)
								break;

							Thread.Sleep(TIME_CHECK);
						}
					});
				}
			}
		}
	}
}
