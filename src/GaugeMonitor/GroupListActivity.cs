/*
 * Shows the groups in MainApplication.CurrentData, lets the user append empty groups from the
 * toolbar menu, and returns the tapped position to the caller as the EXTRA_GROUP_INDEX result. A
 * long press enters modal multi-choice, where ModeCallback tracks the selection count and
 * select-all state and deletes the checked groups after confirmation. EditMode stays true while
 * that action mode is shown, and both click handlers ignore input meanwhile. Each change to the
 * list is written back to CurrentData.Items, and deletion also repairs CurrentData.Group and
 * CurrentData.Cell.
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

namespace GaugeMonitor
{
	[Activity(Label = "@string/App.GroupName", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class GroupListActivity : ResultActivity {
		private Toolbar _toolbar;
		private IMenu _menu;

		protected ListView List;
		protected MeasureGroupAdapter Adapter;
		protected bool EditMode;

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.activity_group_list);
			// Canceled stays the result unless a group is tapped.
			SetResult(Result.Canceled);
			_toolbar = FindViewById<Toolbar>(Resource.Id.ToolbarView);
			SetSupportActionBar(_toolbar);
			_toolbar.NavigationClick += (e, s) => OnBackPressed();

			Adapter = new MeasureGroupAdapter(this, MainApplication.CurrentData.Items);
			List = FindViewById<ListView>(Resource.Id.ListView);
			List.Adapter = Adapter;
			List.ItemClick += ListViewOnItemClick;
			List.ItemLongClick += ListViewOnItemLongClick;
			int activeGroup = MainApplication.CurrentData.Group;
			if (activeGroup >= 0) {
				List.SetSelection(activeGroup);
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu) {
			_menu = menu;
			MenuInflater.Inflate(Resource.Menu.group_list_actions, _menu);
			return base.OnCreateOptionsMenu(_menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item) {
			switch (item.ItemId) {
				case Resource.Id.ActionAddItem:
					AddNewItem();
					// The new group is last in the adapter, so scrolling to Count - 1 brings it
					// into view.
					List.SmoothScrollToPosition(List.Count - 1);
					break;
				default:
					return base.OnOptionsItemSelected(item);
			}
			return true;
		}

		protected void ClearSelectionMode() {
			for (int i = 0; i < List.CheckedItemPositions.Size(); i++) {
				List.SetItemChecked(List.CheckedItemPositions.KeyAt(i), false);
			}
			List.ClearChoices();
			// The choice-mode reset is posted, so it runs after the current event has finished.
			List.Post(() => List.ChoiceMode = ChoiceMode.None);
		}

		protected void AddNewItem() {
			MeasureGroup group = new MeasureGroup();
			Adapter.Add(group);
			Adapter.NotifyDataSetChanged();
			// Writes the adapter's list, now holding the new group, back to CurrentData.Items.
			MainApplication.CurrentData.Items = Adapter.Items;
		}

		protected void DeleteSelectedItems() {
			SparseBooleanArray checkedItemPositions = List.CheckedItemPositions;
			int currentItem = MainApplication.CurrentData.Group;
			// The active group is captured before removal so its new index can be found afterwards
			// with IndexOf.
			MeasureGroup lastGroup = Adapter.GetItem(currentItem);

			bool selectedActiveItem = checkedItemPositions.Get(currentItem);

			// Keys come in ascending order, so removing from the end keeps the remaining checked
			// positions valid; with 0 and 2 checked, 2 is removed before 0.
			for (int i = checkedItemPositions.Size() - 1; i >= 0; i--) {
				if (checkedItemPositions.ValueAt(i)) {
					int pos = checkedItemPositions.KeyAt(i);
					Adapter.RemoveAt(pos);
				}
			}

			List.Adapter = Adapter;
			ClearSelectionMode();
			IList<MeasureGroup> items = Adapter.Items;
			MainApplication.CurrentData.Items = items;

			// When the active group was deleted, group 0 becomes active with its first cell, or
			// cell -1 if it has none, and both are -1 when no groups remain.
			if (selectedActiveItem) {
				if (items.Count > 0) {
					MainApplication.CurrentData.Group = 0;
					MainApplication.CurrentData.Cell = items[0].Cells.Count > 0 ? 0 : -1;
				}
				else {
					MainApplication.CurrentData.Group = -1;
					MainApplication.CurrentData.Cell = -1;
				}
			}
			else {
				// Otherwise only the active group's index moves, e.g. active 3 with 0 and 1
				// deleted becomes 1; the cell index is left as it was.
				MainApplication.CurrentData.Group = items.IndexOf(lastGroup);
			}
		}

		/// <summary>
		/// Drives the contextual action bar for group deletion and keeps EditMode true from
		/// OnPrepareActionMode until OnDestroyActionMode.
		/// </summary>
		protected class ModeCallback : Java.Lang.Object, AbsListView.IMultiChoiceModeListener {
			private readonly GroupListActivity _activity;
			private IMenu _menu;
			public ModeCallback(GroupListActivity activity) {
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
								// Finishing the mode triggers OnDestroyActionMode, which clears
								// the checks and EditMode; No closes only the dialog and keeps the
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
				mode.MenuInflater.Inflate(Resource.Menu.group_list_remove_actions, menu);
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
				// The select-all icon shows checked once every row is selected, e.g. 4 of 4, and
				// unchecked otherwise.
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

			List.ChoiceMode = ChoiceMode.MultipleModal;
			// Checking a row while in MultipleModal mode starts the action mode through this
			// listener.
			List.SetMultiChoiceModeListener(new ModeCallback(this));
			List.SetItemChecked(e.Position, true);
		}

		private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e) {
			if (EditMode) {
				return;
			}
			Intent resultIntent = new Intent();
			// The position indexes CurrentData.Items, the list the adapter was built from.
			resultIntent.PutExtra(GaugeMonitor.Utils.AppSettings.EXTRA_GROUP_INDEX, e.Position);
			SetResult(Result.Ok, resultIntent);
			Finish();
		}
	}
}
