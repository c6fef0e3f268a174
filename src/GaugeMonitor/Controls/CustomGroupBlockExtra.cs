/*
 * Block that shows the selected group together with up to two neighbouring groups, or a
 * placeholder text when none is selected. Update builds a sorted list of up to three group indices
 * from MainApplication.CurrentData. It then matches the container's child rows to that list by
 * removing extra rows, reusing existing ones and inflating missing ones. The selected group's row
 * is highlighted.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using CoreLibrary;
using EVROLIN;

namespace GaugeMonitor.Controls
{
  public class CustomGroupBlockExtra : AbstractCustomBlock
  {
    private LayoutInflater _inflater;
    private TextView _textField;
    private LinearLayout _container;

    public CustomGroupBlockExtra(Context context) : base(context)
    { }

    public CustomGroupBlockExtra(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CustomGroupBlockExtra(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CustomGroupBlockExtra(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    public override void Update()
    {
      var data = MainApplication.CurrentData;
      var gi = data.Group;
      // Negative group index: the list container is hidden and the default text is shown.
      if (gi < 0)
      {
        _container.Visibility = ViewStates.Gone;
        _textField.Visibility = ViewStates.Visible;
        return;
      }
      _textField.Visibility = ViewStates.Gone;
      _container.Visibility = ViewStates.Visible;

      var format = Context.GetText(Resource.String.list_group_group_format);
      var groupCount = data.Items.Count;
      // Unlike the cell block, the selection color here is always the same and does not depend on
      // edit mode.
      var selectedColor = new Color(Context.GetColor(Resource.Color.item_selection));

      // generate range of groups to look at
      var groupsToLookAt = new List<int>();
      groupsToLookAt.Add(gi);

      // Picks a window of at most three groups, moved inward at the ends. With 4 groups: gi 0
      // gives 0,1,2; gi 3 gives 3,2,1, sorted to 1,2,3; gi 1 gives 1,0,2, sorted to 0,1,2. With a
      // single group only that group is listed.
      if (groupCount > 1)
      {
        if (gi == 0)
        {
          // add 2 more after
          for (var i = 0; i < 2; i++)
          {
            var tmp = gi + (i + 1);
            if (tmp < groupCount)
            {
              groupsToLookAt.Add(tmp);
            }
          }
        }
        else if (gi == groupCount - 1)
        {
          // add 2 more before
          for (var i = 0; i < 2; i++)
          {
            var tmp = gi - (i + 1);
            if (tmp >= 0)
            {
              groupsToLookAt.Add(tmp);
            }
          }
        }
        else
        {
          // add 1 before, 1 after
          groupsToLookAt.Add(gi - 1);
          groupsToLookAt.Add(gi + 1);
        }
      }

      // Keeps the rows in ascending group order whichever side the neighbours came from.
      groupsToLookAt.Sort();

      // remove views if more views than groups
      if (_container.ChildCount > groupsToLookAt.Count)
      {
        var diff = _container.ChildCount - groupsToLookAt.Count;
        for (var i = 0; i < diff; i++)
        {
          _container.RemoveViewAt(0);
        }
      }

      for (var i = 0; i < groupsToLookAt.Count; i++)
      {
        var idx = groupsToLookAt[i];
        // Shown numbers are 1-based.
        var text = string.Format(format, idx + 1);

        View span;
        if (_container.ChildCount > i)
        {
          span = _container.GetChildAt(i);
        }
        else
        {
          span = _inflater.Inflate(Resource.Layout.view_custom_list_item, _container, false);
          _container.AddView(span);
        }

        var tv = span.FindViewById<TextView>(Resource.Id.tv_custom_list_item);
        var marker = span.FindViewById<ViewGroup>(Resource.Id.marker);
        tv.Text = text;
        // Reused rows are reset to transparent unless they hold the selected group, so no stale
        // highlight remains.
        marker.SetBackgroundColor(idx == gi ? selectedColor : Color.Transparent);
      }
    }

    /// <summary>
    /// Invoked by the base constructor; it inflates the shared group block layout and sets the
    /// placeholder text.
    /// </summary>
    protected override void Init()
    {
      Clickable = true;
      LongClickable = true;
      Focusable = true;
      SetGravity(GravityFlags.Center);

      _inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
      _inflater.Inflate(Resource.Layout.view_custom_group_block, this);
      _textField = FindViewById<TextView>(Resource.Id.tv_custom_list_item);
      _container = FindViewById<LinearLayout>(Resource.Id.ll_custom_list_item_container);
      _textField.Text = Context.GetText(Resource.String.list_group_default);
    }
  }
}
