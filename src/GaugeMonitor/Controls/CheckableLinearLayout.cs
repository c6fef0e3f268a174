/*
 * Linear layout that takes part in checkable lists. It keeps its own checked flag and adds the
 * platform's checked state to its drawable states. This lets selectors in its background show the
 * checked look. Each change of the flag refreshes the drawable state.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GaugeMonitor.Controls
{
  public class CheckableLinearLayout : LinearLayout, ICheckable
  {
    private bool _checked;
    private static readonly int[] CheckedStateSet = new[]
    {
            Android.Resource.Attribute.StateChecked
    };

    public CheckableLinearLayout(Context context) : base(context)
    { }

    public CheckableLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CheckableLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CheckableLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    protected override int[] OnCreateDrawableState(int extraSpace)
    {
      // Asks for one extra slot so MergeDrawableStates has room to append the checked state
      // without overflowing the array.
      var drawableState = base.OnCreateDrawableState(extraSpace + 1);
      if (Checked)
      {
        View.MergeDrawableStates(drawableState, CheckedStateSet);
      }

      return drawableState;
    }

    public bool Checked
    {
      get => _checked;

      set
      {
        // Skips the refresh when the value is unchanged, so repeated sets cost no redraw.
        if (_checked == value)
        {
          return;
        }

        _checked = value;
        this.RefreshDrawableState();
      }
    }

    /// <summary>
    /// Goes through the Checked setter, so the drawable state refresh happens here too.
    /// </summary>
    public void Toggle()
    {
      Checked = !Checked;
    }
  }
}
