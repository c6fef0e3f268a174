/*
 * Shows the cells of the current group in MainApplication.CurrentData and returns the tapped
 * position to the caller as the EXTRA_CELL_INDEX result. A long press switches the list to modal
 * multi-choice, where ModeCallback counts the selection, offers select-all and deletes the checked
 * cells after confirmation. EditMode is set while that action mode is shown, and both click
 * handlers ignore input during it. Deletion writes the adapter's list back into the group and
 * points CurrentData.Cell at the cell that was active, or at the first cell if that one was
 * removed.
 */
using System;
using System.Collections.Generic;
using A1207Shared;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using GaugeMonitor.Adapters;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace GaugeMonitor {
	[Activity(Label = "@string/App.CellName", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class CellListActivity : ResultActivity {
		private Toolbar _toolbar;

		protected ListView List;
		protected MeasureCellAdapter Adapter;
		protected bool EditMode;
		protected int CurrentGroup;

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_cell_list);
			// Canceled stays the result unless a cell is tapped, so Back or the toolbar arrow
			// report no choice.
			SetResult(Result.Canceled);
			_toolbar = FindViewById<Toolbar>(Resource.Id.ToolbarView);
			SetSupportActionBar(_toolbar);
			_toolbar.NavigationClick += (e, s) => OnBackPressed();

			CurrentGroup = MainApplication.CurrentData.Group;
			// A negative group index means no group is active, so there are no cells to show.
			if (CurrentGroup < 0) {
				Finish();
				return;
			}

			Adapter = new MeasureCellAdapter(this, MainApplication.CurrentData.Items[CurrentGroup].Cells);
			List = FindViewById<ListView>(Resource.Id.ListView);
			List.Adapter = Adapter;
			List.ItemClick += ListViewOnItemClick;
			List.ItemLongClick += ListViewOnItemLongClick;

			int activeCell = MainApplication.CurrentData.Cell;
			if (activeCell >= 0) {
				List.SetSelection(activeCell);
			}
		}

		protected void ClearSelectionMode() {
			for (int i = 0; i < List.CheckedItemPositions.Size(); i++) {
				List.SetItemChecked(List.CheckedItemPositions.KeyAt(i), false);
			}
			List.ClearChoices();
			// Resetting ChoiceMode is posted to the list's queue, so it runs after the current
			// event has been handled.
			List.Post(() => List.ChoiceMode = ChoiceMode.None);
		}

		protected void DeleteSelectedItems() {
			SparseBooleanArray checkedItemPositions = List.CheckedItemPositions;
			int currentItem = MainApplication.CurrentData.Cell;
			MeasureCell lastCell = Adapter.GetItem(currentItem);

			bool selectedActiveItem = checkedItemPositions.Get(currentItem);

			// SparseBooleanArray keys are in ascending order, so walking backwards removes the
			// highest positions first and lower ones stay valid; with positions 1 and 3 checked, 3
			// goes before 1.
			for (int i = checkedItemPositions.Size() - 1; i >= 0; i--) {
				// Entries can be present but false for rows that were unchecked again.
				if (checkedItemPositions.ValueAt(i)) {
					int pos = checkedItemPositions.KeyAt(i);
					Adapter.RemoveAt(pos);
				}
			}

			List.Adapter = Adapter;
			ClearSelectionMode();

			IList<MeasureCell> items = Adapter.Items;
			MainApplication.CurrentData.Items[CurrentGroup].Cells = items;

			// If the active cell was deleted, the first remaining cell becomes active, or -1 when
			// none remain; otherwise its new index is found with IndexOf, e.g. active 4 with 1 and
			// 2 deleted becomes 2.
			if (selectedActiveItem) {
				if (items.Count > 0) {
					MainApplication.CurrentData.Cell = items.Count > 0 ? 0 : -1;
				}
				else {
					MainApplication.CurrentData.Cell = -1;
				}
			}
			else {
				MainApplication.CurrentData.Cell = items.IndexOf(lastCell);
			}
		}

		/// <summary>
		/// Drives the contextual action bar of the multi-choice list and keeps the activity's
		/// EditMode in step with it.
		/// </summary>
		protected class ModeCallback : Java.Lang.Object, AbsListView.IMultiChoiceModeListener {
			private readonly CellListActivity _activity;
			/// <summary>
			/// Set in OnCreateActionMode and read in OnItemCheckedStateChanged to update the
			/// select-all icon.
			/// </summary>
			private IMenu _menu;
			public ModeCallback(CellListActivity activity) {
				_activity = activity;
			}

			public bool OnActionItemClicked(ActionMode mode, IMenuItem item) {
				switch (item.ItemId) {
					case Resource.Id.SelectAllMenuItem:
						for (int i = 0; i < _activity.List.Count; i++) {
							_activity.List.SetItemChecked(i, true);
						}
						break;

					case Resource.Id.ActionDeleteItem:
						new AlertDialog.Builder(_activity)
							.SetMessage(_activity.GetText(Resource.String.ActionMode_DeleteMessage))
							.SetCancelable(true)
							.SetPositiveButton(_activity.GetText(Resource.String.Yes), (or, er) => {
								_activity.DeleteSelectedItems();
								// Finishing the mode calls OnDestroyActionMode, which clears the
								// checks and EditMode; No only closes the dialog and keeps the
								// selection.
								mode.Finish();
							})
							.SetNegativeButton(_activity.GetText(Resource.String.No), (or, er) => ((Dialog)or).Cancel())
							.Create()
							.Show();
						return true;
				}
				return true;
			}

			public bool OnCreateActionMode(ActionMode mode, IMenu menu) {
				mode.MenuInflater.Inflate(Resource.Menu.cell_list_remove_actions, menu);
				_menu = menu;
				return true;
			}

			public void OnDestroyActionMode(ActionMode mode) {
				_activity.ClearSelectionMode();
				_activity.EditMode = false;
			}

			public bool OnPrepareActionMode(ActionMode mode, IMenu menu) {
				_activity.EditMode = true;
				return true;
			}

			public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked) {
				int numChecked = _activity.List.CheckedItemCount;
				int numItems = _activity.List.Count;
				SetTitle(mode, numChecked);
				IMenuItem selectAllItem = _menu.FindItem(Resource.Id.SelectAllMenuItem);
				// The icon shows checked only when every row is selected, e.g. 3 of 3; 2 of 3
				// shows unchecked.
				selectAllItem.SetIcon(numChecked >= numItems ? Resource.Drawable.action_select_all_checked_normal : Resource.Drawable.action_select_all_unchecked_normal);
			}

			private void SetTitle(ActionMode mode, int selectedCount) {
				if (selectedCount == 0) {
					mode.Title = null;
					return;
				}
				mode.Title = string.Format(_activity.GetText(Resource.String.ActionMode_Title), selectedCount);
			}
		}

		private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e) {
			if (EditMode) {
				return;
			}

			// In MultipleModal mode, checking the first row starts the action mode through the
			// listener set here.
			List.ChoiceMode = ChoiceMode.MultipleModal;
			List.SetMultiChoiceModeListener(new ModeCallback(this));
			List.SetItemChecked(e.Position, true);
		}

		private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e) {
			if (EditMode) {
				return;
			}
			Intent resultIntent = new Intent();
			// The position indexes the group's Cells, the list the adapter was built from.
			resultIntent.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_CELL_INDEX, e.Position);
			SetResult(Result.Ok, resultIntent);
			Finish();
		}
	}
}
