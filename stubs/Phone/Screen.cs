// Part of the phone stand-in: what the phone's screen shows, as text. One line a visible view with
// an id (id name, type, state), list rows through their adapter, plots by their axes and series,
// the toolbar menu or action mode, the open dialog or system request, and the toasts and loading
// messages shown since the last print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Support.V7.Preferences;
using Android.Views;
using Android.Widget;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Phone
{
	internal static class Screen
	{
		static string F(double value) => value.ToString("0.###", CultureInfo.InvariantCulture);

		public static int Id(string name)
		{
			var id = ActivityThread.Resources.Table.GetId("id", name);
			if (id == 0)
				throw new ArgumentException("no id " + name);
			return id;
		}

		public static string Name(View view) => view.Id == View.NoId ? view.GetType().Name : ActivityThread.Resources.GetResourceEntryName(view.Id);

		public static Dialog TopDialog => ActivityThread.Dialogs.LastOrDefault(d => d.IsShowing);

		/// <summary>The views the user sees: the open dialog's, or else the top activity's.</summary>
		static IEnumerable<View> Roots()
		{
			var dialog = TopDialog;
			if (dialog != null)
			{
				if (dialog.ContentView != null)
					yield return dialog.ContentView;
				if (dialog.Buttons != null)
					foreach (var button in dialog.Buttons.Values)
						yield return button;
				yield break;
			}
			var activity = ActivityThread.Top;
			if (activity != null)
				yield return activity.Window.DecorView;
		}

		static IEnumerable<View> Shown(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			// A list's rows are shown through the list.
			if (view is ViewGroup group && !(view is AbsListView))
				foreach (var child in group.ShownChildren.ToList())
					foreach (var shown in Shown(child))
						yield return shown;
		}

		/// <summary>A shown view by its id name, in a list's rows too (the first row that has it).</summary>
		public static View Find(string name) =>
			Roots().SelectMany(Shown).SelectMany(v => v is AbsListView list ? new[] { v }.Concat(list.Rows.SelectMany(Shown)) : new[] { v })
				.FirstOrDefault(v => v.Id != View.NoId && Name(v) == name) ?? throw new ArgumentException(name + " is not on the screen");

		/// <summary>The settings screen shown, if any.</summary>
		public static PreferenceFragmentCompat Preferences =>
			Roots().SelectMany(Shown).OfType<PreferenceListView>().FirstOrDefault()?.Fragment;

		public static bool IsShown(Preference preference)
		{
			var fragment = Preferences;
			for (var group = preference; group != null; group = group.ParentGroup)
				if (group == fragment.PreferenceScreen)
					return true;
			return false;
		}

		public static string Print()
		{
			var text = new StringBuilder();
			var activity = ActivityThread.Top;
			if (activity == null)
				text.AppendLine("[home screen]");
			else
			{
				text.AppendLine("[" + activity.GetType().Name + "]");
				var mode = ActionModeImpl.Current;
				if (mode != null)
					text.AppendLine("action mode: \"" + mode.Title + "\" " + Items(mode.Menu));
				else if (activity.OptionsMenu != null && activity.OptionsMenu.Size() > 0)
					text.AppendLine("menu: " + Items(activity.OptionsMenu));
				foreach (var view in Shown(activity.Window.DecorView))
					Describe(view, text);
			}
			var loaders = ActivityThread.Dialogs.OfType<ProgressDialog>().Where(d => d.IsShowing).ToList();
			foreach (var message in ActivityThread.Loading.Where(m => !loaders.Any(d => d.Message == m)))
				text.AppendLine("loading: \"" + message + "\" (closed)");
			ActivityThread.Loading.Clear();
			foreach (var dialog in ActivityThread.Dialogs.Where(d => d.IsShowing))
				DescribeDialog(dialog, text);
			foreach (var pending in ActivityThread.PendingExternal)
				text.AppendLine(pending.Action == BluetoothAdapter.ActionRequestEnable
					? "system dialog: an app wants to turn on Bluetooth (dialog positive | back)"
					: "system picker: " + pending.Action + " " + pending.Type + " (pick PATH | back)");
			foreach (var toast in ActivityThread.Toasts)
				text.AppendLine("toast: \"" + toast + "\"");
			ActivityThread.Toasts.Clear();
			return text.ToString();
		}

		static string Items(IMenu menu)
		{
			var items = new List<string>();
			for (var i = 0; i < menu.Size(); i++)
			{
				var item = menu.GetItem(i);
				if (!item.IsVisible)
					continue;
				var name = item.ItemId != 0 ? ActivityThread.Resources.GetResourceEntryName(item.ItemId) : item.TitleFormatted;
				items.Add((item.IsChecked ? "*" : "") + name + (item.Icon != null ? "[" + item.Icon.Describe() + "]" : "") + (item.IsEnabled ? "" : " disabled"));
			}
			return string.Join(" ", items);
		}

		static void Describe(View view, StringBuilder text)
		{
			if (view is PreferenceListView preferences)
			{
				DescribePreferences(preferences.Fragment.PreferenceScreen, "", text);
				return;
			}
			if (view.Id == View.NoId)
				return;
			text.AppendLine(Name(view) + " " + view.GetType().Name + State(view));
			if (view is AbsListView list)
			{
				var rows = list.Rows;
				for (var i = 0; i < rows.Count; i++)
					text.AppendLine("  [" + i + "]" + Row(rows[i]));
			}
		}

		/// <summary>A list row: its id'd views with their state, and whether it is checked.</summary>
		static string Row(View row)
		{
			var parts = Shown(row).Where(v => v.Id != View.NoId && v != row || v == row && v is ICheckable)
				.Select(v => v == row ? State(v).Trim() : Name(v) + "=" + State(v).Trim());
			return " " + string.Join(" ", parts.Where(p => p.Length > 0));
		}

		static string State(View view)
		{
			var parts = new List<string> { view is OxyPlot.Xamarin.Android.PlotView plot ? Plot(plot.Model) : view.Describe() };
			if (view is ICheckable checkable && !(view is CompoundButton) && (checkable.Checked || !(view.Parent is AbsListView)))
				parts.Add(checkable.Checked ? "checked" : "unchecked");
			if (view.Background is Android.Graphics.Drawables.ColorDrawable color && color.Color.A != 0)
				parts.Add("bg=" + color.Color);
			if (view is ImageView && view.Background?.Filter != null)
				parts.Add("filter=" + view.Background.Filter);
			if (!view.Enabled)
				parts.Add("disabled");
			var state = string.Join(" ", parts.Where(p => p.Length > 0));
			return state.Length > 0 ? " " + state : "";
		}

		static string Plot(PlotModel model)
		{
			if (model == null)
				return "no model";
			var parts = model.Axes.Where(a => a.IsAxisVisible).Select(a => a.Position.ToString().ToLowerInvariant() + " " + F(a.ActualMinimum) + ".." + F(a.ActualMaximum)).ToList();
			foreach (var series in model.Series.Where(s => s.IsVisible))
			{
				var points = Points(series);
				var name = series.GetType().Name + (string.IsNullOrEmpty(series.Title) ? "" : " \"" + series.Title + "\"");
				parts.Add(points.Count == 0 ? name + " 0 points" : name + " " + points.Count + " points x " + F(points.Min(p => p.X)) + ".." + F(points.Max(p => p.X)) + " y " + F(points.Min(p => p.Y)) + ".." + F(points.Max(p => p.Y)));
			}
			return string.Join("; ", parts);
		}

		static List<DataPoint> Points(Series series)
		{
			switch (series)
			{
				case DataPointSeries data:
					return data.Points.Count > 0 ? data.Points : (data.ItemsSource?.OfType<DataPoint>().ToList() ?? new List<DataPoint>());
				case RectangleBarSeries rectangles:
					return rectangles.Items.Select(r => new DataPoint(r.X0, r.Y1)).ToList();
				default:
					return new List<DataPoint>();
			}
		}

		static void DescribeDialog(Dialog dialog, StringBuilder text)
		{
			if (dialog is ProgressDialog)
			{
				text.AppendLine("loading: \"" + dialog.Message + "\"");
				return;
			}
			text.AppendLine("dialog: " + (dialog.Title != null ? "\"" + dialog.Title + "\" " : "") + (dialog.Message != null ? "\"" + dialog.Message + "\"" : ""));
			if (dialog.ContentView != null)
				foreach (var view in Shown(dialog.ContentView))
					if (view.Id != View.NoId)
						text.AppendLine("  " + Name(view) + " " + view.GetType().Name + State(view));
			var items = dialog.Items;
			if (items != null)
				for (var i = 0; i < items.Count; i++)
					text.AppendLine("  [" + i + "] " + items[i]);
			if (dialog.Buttons != null && dialog.Buttons.Count > 0)
				text.AppendLine("  buttons: " + string.Join(" ", dialog.Buttons.Select(b => b.Key.ToString().ToLowerInvariant() + " \"" + b.Value.Text + "\"")));
		}

		static void DescribePreferences(PreferenceGroup group, string indent, StringBuilder text)
		{
			foreach (var preference in group.Preferences)
			{
				var summary = preference.SummaryFormatted?.ToString();
				var state = preference.Describe();
				text.AppendLine(indent + (preference.Key ?? "-") + " " + preference.GetType().Name + " \"" + preference.Title + "\""
				                + (string.IsNullOrEmpty(summary) ? "" : " summary=\"" + summary + "\"") + (state.Length > 0 ? " " + state : "")
				                + (preference.Enabled ? "" : " disabled"));
				if (preference is PreferenceGroup child)
					DescribePreferences(child, indent + "  ", text);
			}
		}
	}
}
