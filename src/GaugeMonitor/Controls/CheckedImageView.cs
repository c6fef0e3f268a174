/*
 * Image view that implements checkable behavior. It keeps a checked flag and exposes it as the
 * platform checked drawable state. Image or background selectors can then react, and any change
 * refreshes the drawable state.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Runtime;
using System;

namespace GaugeMonitor.Controls
{
  public class CheckedImageView : Android.Widget.ImageView, Android.Widget.ICheckable
  {
    private bool _checked;

    private static readonly int[] CheckedStateSet = new[]
    {
            Android.Resource.Attribute.StateChecked
    };

    public CheckedImageView(Context context) : base(context)
    { }

    public CheckedImageView(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CheckedImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CheckedImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    public override int[] OnCreateDrawableState(int extraSpace)
    {
      // One extra slot is reserved so the checked state can be merged into the array returned by
      // the base.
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
        // An unchanged value returns early, so no drawable state refresh is triggered.
        if (_checked == value)
        {
          return;
        }

        _checked = value;
        this.RefreshDrawableState();
      }
    }

    /// <summary>
    /// Uses the Checked setter, so toggling also refreshes the drawable state.
    /// </summary>
    public void Toggle()
    {
      Checked = !Checked;
    }
  }
}
