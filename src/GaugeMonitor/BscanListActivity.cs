/*
 * Lists the saved B-scan files and lets the user open one or delete several. The file list and the
 * chosen scan are both read on thread-pool threads while a loading indicator shows, and each
 * worker hands its result back through RunOnUiThread. An opened scan is stored in
 * MainApplication.CurrentBscan and the activity finishes with Ok. A long press switches the list
 * into a modal multi-select run by ModeCallback, which sets EditMode so plain taps are ignored
 * until the action mode ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using A1207Shared;
using A1207Shared.Utils;
using GaugeMonitor.Adapters;
using GaugeMonitor.Classes;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace GaugeMonitor
{
	[Activity(Label = "@string/App.BscanName", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class BscanListActivity : ResultActivity
	{
		private Toolbar _toolbar;
		protected ListView List;
		protected BscanAdapter Adapter;
		/// <summary>
		/// True between OnPrepareActionMode and OnDestroyActionMode. Both click handlers return
		/// early while it is set, so a tap during selection only toggles a row instead of loading a
		/// scan.
		/// </summary>
		protected bool EditMode;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.BscanList);

			// Canceled is the default result, so leaving by the toolbar or back button without
			// opening a scan reports Canceled. Only PerformBscanLoading replaces it with Ok.
			SetResult(Result.Canceled);

			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);

			_toolbar.NavigationClick += delegate { OnBackPressed(); };
			
			List = FindViewById<ListView>(Resource.Id.list);
			List.ItemClick += ListViewOnItemClick;
			List.ItemLongClick += ListViewOnItemLongClick;
			
			ShowLoading(GetText(Resource.String.RP_ListLoading));
			ThreadPool.QueueUserWorkItem(PerformListLoading, this);
		}

		/// <summary>
		/// Runs on a thread-pool thread. Builds one row per file from FileHelper.ListBscanFiles,
		/// titled with the name minus its extension, e.g. "scan1.bsc" with extension ".bsc" gives
		/// "scan1". Only attaching the adapter and hiding the indicator run on the UI thread.
		/// </summary>
		protected void PerformListLoading(object state)
		{
			var files = FileHelper.ListBscanFiles();
			var items = new List<BscanAdapterItem>();

			foreach (var file in files)
			{
				items.Add(new BscanAdapterItem
				{
					CreateTime = file.CreationTime,
					FileName = file.Name,
					Title = file.Name.Replace(file.Extension, "")
				});
			}

			Adapter = new BscanAdapter(this, items);
			RunOnUiThread(() => {
				List.Adapter = Adapter;
				HideLoading();
			});
		}

		/// <summary>
		/// Runs on a thread-pool thread with the clicked row as state. A null scan keeps the
		/// activity open and shows a toast. Otherwise the scan becomes the application-wide current
		/// scan before the activity closes with Ok.
		/// </summary>
		protected void PerformBscanLoading(object state)
		{
			var item = (BscanAdapterItem) state;
			var bscan = FileHelper.LoadBscanFromFile(item.FileName);

			if (bscan == null)
			{
				RunOnUiThread(() => {
					HideLoading();
					Toast.MakeText(this, Resource.String.RP_BscanLoadError, ToastLength.Short).Show();
				});
				return;
			}

			MainApplication.CurrentBscan = bscan;
			RunOnUiThread(() => {
				HideLoading();
				SetResult(Result.Ok);
				Finish();
			});
		}

		/// <summary>
		/// Unchecks every recorded position and clears the choices before turning selection off.
		/// The switch to ChoiceMode.None is posted, so it runs after the current callback returns
		/// rather than during it.
		/// </summary>
		protected void ClearSelectionMode()
		{
			for (int i = 0; i < List.CheckedItemPositions.Size(); i++)
			{
				List.SetItemChecked(List.CheckedItemPositions.KeyAt(i), false);
			}
			List.ClearChoices();
			List.Post(() => List.ChoiceMode = ChoiceMode.None);
		}

		protected void DeleteSelectedItems()
		{
			var checkedItems = List.CheckedItemPositions;

			// Walks checked positions from the highest down so each RemoveAt leaves the smaller
			// ones still valid. With rows 1 and 3 checked, row 3 goes first; removing row 1 first
			// would shift the old row 3 to position 2.
			for (var i = checkedItems.Size() - 1; i >= 0; i--)
			{
				if (checkedItems.ValueAt(i))
				{
					var pos = checkedItems.KeyAt(i);
					Adapter.RemoveAt(pos);
				}
			}
			List.Adapter = Adapter;
			ClearSelectionMode();
		}

		private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			if (EditMode) return;
			
			List.ChoiceMode = ChoiceMode.MultipleModal;
			List.SetMultiChoiceModeListener(new ModeCallback(this));
			List.SetItemChecked(e.Position, true);
		}

		private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			if (EditMode) return;

			var item = Adapter.GetItem(e.Position);

			ShowLoading(GetText(Resource.String.RP_ListLoading));
			ThreadPool.QueueUserWorkItem(PerformBscanLoading, item);
		}
		
		/// <summary>
		/// Drives the selection action mode. It sets and clears the activity's EditMode, keeps the
		/// title and toggle-all icon in step with the checked count, and handles toggle-all and
		/// delete.
		/// </summary>
		protected class ModeCallback : Java.Lang.Object, AbsListView.IMultiChoiceModeListener
		{
			private readonly BscanListActivity _activity;
			private IMenu _menu;

			public ModeCallback(BscanListActivity activity)
			{
				_activity = activity;
			}

			public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
			{
				var id = item.ItemId;
				if (id == Resource.Id.ACT_CBS_TOGGLE_ALL)
				{
					// Checks every row, or unchecks them all when every row is already checked.
					var check = _activity.List.CheckedItemCount < _activity.List.Count;
					for (var i = 0; i < _activity.List.Count; i++)
					{
						_activity.List.SetItemChecked(i, check);
					}
				}
				else if (id == Resource.Id.ACT_CBS_DELETE)
				{
					var dialog = new AlertDialog.Builder(_activity);
					dialog.SetMessage(_activity.GetText(Resource.String.RP_DeleteItemsAlert))
						.SetCancelable(true)
						.SetPositiveButton(_activity.GetText(Resource.String.DialogYes), (or, er) => {
							// The action mode is finished only after a confirmed delete; choosing
							// No leaves the selection as it was.
							_activity.DeleteSelectedItems();
							mode.Finish();
						})
						.SetNegativeButton(_activity.GetText(Resource.String.DialogNo), (or, er) => {
							((Dialog) or).Cancel();
						});
					dialog.Create().Show();
					return true;
				}
				return true;
			}

			public bool OnCreateActionMode(ActionMode mode, IMenu menu)
			{
				mode.MenuInflater.Inflate(Resource.Menu.MultiSelectDelete, menu);
				_menu = menu;
				return true;
			}

			public void OnDestroyActionMode(ActionMode mode)
			{
				_activity.ClearSelectionMode();
				_activity.EditMode = false;
			}

			public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
			{
				_activity.EditMode = true;
				return true;
			}

			public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked)
			{
				var selCount = _activity.List.CheckedItemCount;
				var allCount = _activity.List.Count;
				SetTitle(mode, selCount);
				// The icon shows checked once every row is selected, e.g. 5 of 5, and unchecked
				// for anything less.
				_menu.FindItem(Resource.Id.ACT_CBS_TOGGLE_ALL).SetIcon(selCount >= allCount ? Resource.Drawable.ic_checked : Resource.Drawable.ic_unchecked);
			}

			private void SetTitle(ActionMode mode, int selectedCount)
			{
				if (selectedCount == 0) mode.Title = null;
				else mode.Title = string.Format(_activity.GetText(Resource.String.RP_MultiSelection), selectedCount);
			}
		}
	}
}
