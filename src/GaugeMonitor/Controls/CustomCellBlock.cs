/*
 * Block that shows the selected cell of the selected group together with up to two neighbouring
 * cells, or a placeholder text when no cell is selected. Update reads MainApplication.CurrentData
 * and builds a sorted list of up to three cell indices. It then reuses, adds or removes child rows
 * to match that list and marks the selected cell's row.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using A1207Shared.Utils;
using CoreLibrary;
using EVROLIN;
using AppSettings = GaugeMonitor.Utils.AppSettings;

namespace GaugeMonitor.Controls
{
  public class CustomCellBlock : AbstractCustomBlock
  {
    private LayoutInflater _inflater;
    private TextView _textField;
    private LinearLayout _container;

    public CustomCellBlock(Context context) : base(context)
    { }

    public CustomCellBlock(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CustomCellBlock(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CustomCellBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    /// <summary>
    /// Assumes the group index is valid whenever the cell index is non-negative, since it indexes
    /// Items with it directly.
    /// </summary>
    public override void Update()
    {
      var data = MainApplication.CurrentData;
      var gi = data.Group;
      var ci = data.Cell;
      // A negative cell index means nothing is selected: the row container is hidden and the
      // default text is shown instead.
      if (ci < 0)
      {
        _container.Visibility = ViewStates.Gone;
        _textField.Visibility = ViewStates.Visible;
        return;
      }
      _textField.Visibility = ViewStates.Gone;
      _container.Visibility = ViewStates.Visible;

      var unit = AppSettings.Unit;
      var format = Context.GetText(Resource.String.list_cell_format);
      var cellCount = data.Items[gi].Cells.Count;
      // The highlight color depends on the cell edit mode setting, so edit mode gets a distinct
      // selection color.
      var selectedColor = Settings.GetBoolean(AppSettings.SET_CELL_EDIT_MODE, false) ? 
        new Color(Context.GetColor(Resource.Color.item_edit_selection)) : 
        new Color(Context.GetColor(Resource.Color.item_selection));

      // generate range of cells to look at
      var cellsToLookAt = new List<int>();
      cellsToLookAt.Add(ci);

      // Builds a window of at most three cells, shifting the window at the ends. With 5 cells: ci
      // 0 gives 0,1,2; ci 4 gives 4,3,2, sorted to 2,3,4; ci 2 gives 2,1,3, sorted to 1,2,3. With
      // only 2 cells, ci 0 gives 0,1.
      if (cellCount > 1)
      {
        if (ci == 0)
        {
          // add 2 more after
          for (var i = 0; i < 2; i++)
          {
            var tmp = ci + (i + 1);
            if (tmp < cellCount)
            {
              cellsToLookAt.Add(tmp);
            }
          }
        }
        else if (ci == cellCount - 1)
        {
          // add 2 more before
          for (var i = 0; i < 2; i++)
          {
            var tmp = ci - (i + 1);
            if (tmp >= 0)
            {
              cellsToLookAt.Add(tmp);
            }
          }
        }
        else
        {
          // add 1 before, 1 after
          cellsToLookAt.Add(ci - 1);
          cellsToLookAt.Add(ci + 1);
        }
      }

      // Sorting keeps the rows in ascending cell order no matter which side the neighbours were
      // added on.
      cellsToLookAt.Sort();

      // remove views if more views than cells
      if (_container.ChildCount > cellsToLookAt.Count)
      {
        var diff = _container.ChildCount - cellsToLookAt.Count;
        for (var i = 0; i < diff; i++)
        {
          _container.RemoveViewAt(0);
        }
      }

      for (var i = 0; i < cellsToLookAt.Count; i++)
      {
        var idx = cellsToLookAt[i];
        var cell = data.Items[gi].Cells[idx];
        // Cell numbers are shown 1-based, and the thickness is formatted in the unit currently
        // set.
        var text = string.Format(format, idx + 1, cell.Value.FormatThicknessAuto(unit));

        View span;
        if (_container.ChildCount > i)
        {
          span = _container.GetChildAt(i);
        }
        else
        {
          span = _inflater.Inflate(Resource.Layout.view_custom_cell_list_item, _container, false);
          _container.AddView(span);
        }

        var tv = span.FindViewById<TextView>(Resource.Id.tv_custom_list_item);
        var marker = span.FindViewById<ViewGroup>(Resource.Id.marker);
        tv.Text = text;
        // Only the selected cell's row gets the highlight; reused rows are reset to transparent so
        // old marks disappear.
        marker.SetBackgroundColor(idx == ci ? selectedColor : Color.Transparent);
      }
    }

    /// <summary>
    /// Called from the base constructor, so the inflated views and placeholder text are ready
    /// before the first Update.
    /// </summary>
    protected override void Init()
    {
      Clickable = true;
      LongClickable = true;
      Focusable = true;
      SetGravity(GravityFlags.Center);

      _inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
      _inflater.Inflate(Resource.Layout.view_custom_cell_block, this);
      _textField = FindViewById<TextView>(Resource.Id.tv_custom_list_item);
      _container = FindViewById<LinearLayout>(Resource.Id.ll_custom_list_item_container);
      _textField.Text = Context.GetText(Resource.String.list_cell_default);
    }
  }
}
