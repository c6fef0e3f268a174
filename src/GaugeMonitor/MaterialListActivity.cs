/*
 * Manages the materials the user can choose from, each with a title and a velocity value. The list
 * comes from settings at creation, falling back to the materials.json asset, and is written back
 * in OnStop. After each add, edit, delete or reset, the adapter and the Materials field point at
 * the same items. Tapping a row returns that material to the caller, and a long press opens a
 * multi-select action mode for editing one row or deleting several. Values are kept in metric and
 * converted for display when the unit setting is inch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using GaugeMonitor.Adapters;
using GaugeMonitor.Controls;
using EVROLIN;
using EVROLIN.Utils;
using Exception = System.Exception;
using MathHelper = EVROLIN.Utils.MathHelper;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace GaugeMonitor
{
	[Activity(Label = "@string/App.MaterialName", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class MaterialListActivity : ResultActivity
	{		
		private Toolbar _toolbar;
		private IMenu _menu;
		protected IList<Material> Materials = new List<Material>();
		protected ListView List;
		protected MaterialAdapter Adapter;
		protected bool EditMode;
		/// <summary>
		/// Tracks the material held in AppSettings.Material. After a reset, or a delete that
		/// removes it, it is replaced and written back to AppSettings.
		/// </summary>
		protected Material CurrentMaterial;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.MaterialList);
			SetResult(Result.Canceled);

			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);

			_toolbar.NavigationClick += delegate { OnBackPressed(); };

			// Settings supply the saved list, and the asset list is used when none is stored.
			Materials = CoreLibrary.Settings.GetStringAs<List<Material>>(AppSettings.SET_MATERIALS, GetDefaultMaterials());
			Adapter = new MaterialAdapter(this, Materials);
			
			List = FindViewById<ListView>(Resource.Id.list);
			List.Adapter = Adapter;
			List.ItemClick += ListViewOnItemClick;
			List.ItemLongClick += ListViewOnItemLongClick;

			CurrentMaterial = AppSettings.Material;
		}
		
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			_menu = menu;
			MenuInflater.Inflate(Resource.Menu.MainMaterial, _menu);
			return base.OnCreateOptionsMenu(_menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.ACT_MAIN_ADD_MATERIAL:
					SaveMaterial();
					return true;

				case Resource.Id.ACT_MAIN_RESET_MATERIAL:
					var dialog = new AlertDialog.Builder(this);
					dialog.SetMessage(GetText(Resource.String.RP_ResetMaterialsAlert))
						.SetCancelable(true)
						.SetPositiveButton(GetText(Resource.String.DialogYes), (or, er) => {
							ResetMaterials();
						})
						.SetNegativeButton(GetText(Resource.String.DialogNo), (or, er) => {
							((Dialog)or).Cancel();
						});
					dialog.Create().Show();
					return true;
			}
			
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnStop()
		{
			// Saving here persists every add, edit, delete and reset made while the screen was
			// shown.
			CoreLibrary.Settings.SetString(AppSettings.SET_MATERIALS, Materials);
			base.OnStop();
		}

		/// <summary>
		/// Replaces the list with the asset defaults and selects their first entry, so
		/// materials.json must hold at least one material.
		/// </summary>
		protected void ResetMaterials()
		{
			Materials = GetDefaultMaterials();
			Adapter = new MaterialAdapter(this, Materials);
			List.Adapter = Adapter;

			CurrentMaterial = Materials[0];
			AppSettings.Material = CurrentMaterial;
		}

		/// <summary>
		/// With no index, or one outside the list, this opens an empty dialog for a new material.
		/// With a valid index the fields are prefilled; under the inch unit the value is converted
		/// and formatted with the inch decimal count.
		/// </summary>
		protected void SaveMaterial(int materialIdx = -1)
		{
			var view = LayoutInflater.Inflate(Resource.Layout.MaterialDialog, null);
			var unit = AppSettings.Unit;
			var material = materialIdx >= 0 && materialIdx < Adapter.Count ? Adapter.GetItem(materialIdx) : null;

			if (material != null)
			{
				var textTitle = view.FindViewById<EditText>(Resource.Id.TextTitle);
				var textValue = view.FindViewById<EditNumber>(Resource.Id.TextValue);
				textTitle.Text = GetMaterialTitle(material.Title);
				textValue.Text = MathHelper.FormatNumber(unit == MeasureUnit.Inch ? MathHelper.VelocityMetricToAmerican(material.Value) : material.Value, unit == MeasureUnit.Inch ? Const.DEFAULT_DECIMALS_VELOCITY_AMERICAN : Const.DEFAULT_DECIMALS_VELOCITY_METRIC);
			}

			var builder = new AlertDialog.Builder(this);
			// The builder's own positive handler is empty. It only makes the button appear, and
			// the real handler is attached after Show.
			builder.SetCancelable(true).SetTitle(GetText(Resource.String.DialogTitleMaterial)).SetView(view)
				.SetPositiveButton(GetText(Resource.String.DialogOK), (sender, args) => {
				})
				.SetNegativeButton(GetText(Resource.String.DialogCancel), (sender, args) => {
					((Dialog)sender).Cancel();
				});
			
			var dialog = builder.Create(); 
			dialog.Show();
			// Attaching Click to the shown button replaces the default dismiss-on-click. The
			// dialog stays open and shows field errors when the title or value is empty, and
			// closes only on valid input.
			dialog.GetButton((int)DialogButtonType.Positive).Click += (e, s) => {
				var textTitle = view.FindViewById<EditText>(Resource.Id.TextTitle);
				var textValue = view.FindViewById<EditNumber>(Resource.Id.TextValue);
				var title = textTitle.Text.Trim();
				var validationError = false;
				
				if (string.IsNullOrEmpty(title))
				{
					validationError = true;
					textTitle.Error = GetText(Resource.String.RP_RequiredError);
				}
				if (string.IsNullOrEmpty(textValue.Text))
				{
					validationError = true;
					textValue.Error = GetText(Resource.String.RP_RequiredError);
				}
				
				if (!validationError)
				{
					dialog.Dismiss();
					// A null material means the dialog was opened for a new entry rather than an
					// edit.
					if (material == null) AddItem(title, textValue.Value);
					else UpdateItem(materialIdx, title, textValue.Value);
				}
			};
		}

		protected void ClearSelectionMode()
		{
			for (int i = 0; i < List.CheckedItemPositions.Size(); i++)
			{
				List.SetItemChecked(List.CheckedItemPositions.KeyAt(i), false);
			}
			List.ClearChoices();
			List.Post(() => List.ChoiceMode = ChoiceMode.None);
		}

		/// <summary>
		/// The new material gets a fresh GUID in the hyphenated "D" form as its id. Its title and
		/// value are normalised the same way as in UpdateItem.
		/// </summary>
		protected void AddItem(string title, float value)
		{
			var material = new Material
			{
				Id = Guid.NewGuid().ToString("D"),
				Title = GetMaterialTitle(title),
				Value = GetMaterialValue(value)
			};
			Adapter.Add(material);
			Adapter.NotifyDataSetChanged();
			Materials = Adapter.Items;
		}

		protected void UpdateItem(int index, string title, float value)
		{
			var material = index >= 0 && index < Adapter.Count ? Adapter.GetItem(index) : null;
			if (material != null)
			{
				material.Title = GetMaterialTitle(title);
				material.Value = GetMaterialValue(value);

				var materials = Adapter.Items;
				materials[index] = material;
				// A new adapter is built over the edited list so the changed row is redrawn.
				Adapter = new MaterialAdapter(this, materials);
				List.Adapter = Adapter;
				Materials = materials;
				// If the edited material is the one stored as current, the stored copy is
				// refreshed so the new title and value take effect.
				if (AppSettings.Material.Id == material.Id) AppSettings.Material = material;
			}
		}

		protected void DeleteSelectedItems()
		{
			var checkedItems = List.CheckedItemPositions;

			// Removes from the highest checked position down so lower positions stay valid, e.g.
			// rows 0 and 2 are removed as 2 then 0.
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
			
			Materials = Adapter.Items;
			// When the current material was among those deleted, the first remaining one takes its
			// place, or Const.DefaultMaterial if the list is now empty.
			if (!Adapter.Contains(CurrentMaterial))
			{
				CurrentMaterial = Materials.Count > 0 ? Materials[0] : Const.DefaultMaterial;
				AppSettings.Material = CurrentMaterial;
			}
		}

		/// <summary>
		/// Converts an inch-unit input to metric when needed, then rounds to a whole number with
		/// Math.Round's half-to-even rule, e.g. 5920.5 becomes 5920 and 5921.5 becomes 5922.
		/// </summary>
		private float GetMaterialValue(float value)
		{
			return (float) Math.Round(AppSettings.Unit == MeasureUnit.Inch ? MathHelper.VelocityAmericanToMetric(value) : value);
		}

		/// <summary>
		/// Upper-cases the first character and lower-cases the rest, e.g. "STAINLESS steel" becomes
		/// "Stainless steel". The title must not be empty.
		/// </summary>
		private string GetMaterialTitle(string title)
		{
			return char.ToUpper(title[0]) + title.Substring(1).ToLower();
		}

		private List<Material> GetDefaultMaterials()
		{
			string json;
			using (var sr = new StreamReader(Assets.Open("materials.json")))
			{
				json = sr.ReadToEnd();
			}

			return JsonSerializer.Deserialize<List<Material>>(json);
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

			var material = Adapter.GetItem(e.Position);
			var intent = new Intent();
			// The material goes back to the caller in its string form under the shared extra key,
			// with result Ok.
			intent.PutExtra(CoreLibrary.AppSettings.EXTRA_MATERIAL, material.ToString());
			SetResult(Result.Ok, intent);
			Finish();
		}
		
		protected class ModeCallback : Java.Lang.Object, AbsListView.IMultiChoiceModeListener
		{
			private readonly MaterialListActivity _activity;
			private IMenu _menu;

			public ModeCallback(MaterialListActivity activity)
			{
				_activity = activity;
			}

			public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
			{
				var id = item.ItemId;
				switch (id)
				{
					case Resource.Id.ACT_CBS_DELETE:
						var dialog = new AlertDialog.Builder(_activity);
						dialog.SetMessage(_activity.GetText(Resource.String.RP_DeleteItemsAlert))
							.SetCancelable(true)
							.SetPositiveButton(_activity.GetText(Resource.String.DialogYes), (or, er) => {
								_activity.DeleteSelectedItems();
								mode.Finish();
							})
							.SetNegativeButton(_activity.GetText(Resource.String.DialogNo), (or, er) => {
								((Dialog)or).Cancel();
							});
						dialog.Create().Show();
						return true;
						
					case Resource.Id.ACT_CBS_TOGGLE_ALL:
						// Checks all rows unless every row is already checked, in which case it
						// unchecks them all.
						var check = _activity.List.CheckedItemCount < _activity.List.Count;
						for (var i = 0; i < _activity.List.Count; i++)
						{
							_activity.List.SetItemChecked(i, check);
						}
						break;
					
					case Resource.Id.ACT_CBS_EDIT:
						var items = _activity.List.CheckedItemPositions;
						// The edit item is visible only when exactly one row is checked. The loop
						// opens the dialog for that row and stops there.
						for (var i = items.Size() - 1; i >= 0; i--)
						{
							if (items.ValueAt(i))
							{
								var pos = items.KeyAt(i);
								_activity.SaveMaterial(pos);
								_activity.ClearSelectionMode();
								break;
							}
						}
						break;
				}
				return true;
			}

			public bool OnCreateActionMode(ActionMode mode, IMenu menu)
			{
				mode.MenuInflater.Inflate(Resource.Menu.MultiSelectEditDelete, menu);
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
				// Edit is offered only for a single selection, and toggle-all shows checked once
				// every row is selected.
				_menu.FindItem(Resource.Id.ACT_CBS_EDIT).SetVisible(selCount == 1);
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
