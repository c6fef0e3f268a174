/*
 * Relative layout that takes part in checkable lists. It stores a checked flag and merges the
 * platform checked state into its drawable states. Each change to the flag triggers a drawable
 * refresh, so background selectors switch between their checked and unchecked looks.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace GaugeMonitor.Controls
{
  public class CheckableRelativeLayout : RelativeLayout, ICheckable
  {
    private bool _checked;
    private static readonly int[] CheckedStateSet = new[]
    {
            Android.Resource.Attribute.StateChecked
    };

    public CheckableRelativeLayout(Context context) : base(context)
    { }

    public CheckableRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CheckableRelativeLayout(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CheckableRelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    protected override int[] OnCreateDrawableState(int extraSpace)
    {
      // The extra slot holds the checked state that MergeDrawableStates appends when Checked is
      // true.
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
        // Setting the same value returns early, avoiding a needless drawable state refresh.
        if (_checked == value)
        {
          return;
        }

        _checked = value;
        this.RefreshDrawableState();
      }
    }

    /// <summary>
    /// Flips the flag through the Checked setter, so the refresh rule still applies.
    /// </summary>
    public void Toggle()
    {
      Checked = !Checked;
    }
  }
}
