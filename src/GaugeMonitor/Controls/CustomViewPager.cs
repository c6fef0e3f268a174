/*
 * View pager whose paging can be switched off through the DisableSwipe property or the
 * disable_swipe layout attribute. When it is off, touch, scroll and key handling all report
 * unhandled without running the pager's logic, so neither swiping nor arrow keys change the page.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace GaugeMonitor.Controls
{
  public class CustomViewPager : Android.Support.V4.View.ViewPager
  {
    public CustomViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public CustomViewPager(Context context) : base(context)
    {
    }

    public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      // Only this constructor reads the disable_swipe attribute; views built through the other
      // constructors start with swiping enabled.
      var styledAttributes = context.Theme.ObtainStyledAttributes(attrs, GaugeMonitor.Resource.Styleable.ViewPager, 0, 0);
      try
      {
        DisableSwipe = styledAttributes.GetBoolean(GaugeMonitor.Resource.Styleable.ViewPager_disable_swipe, false);
      }
      finally
      {
        // Recycled in finally so the typed array is released even if reading the attribute throws.
        styledAttributes.Recycle();
      }
    }

    #region Properties

    public bool DisableSwipe { get; set; }

    #endregion Properties

    #region Overrides

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
      // The short-circuit means the base is never asked when swiping is off, so the pager does not
      // intercept drags and child views keep them.
      return (!DisableSwipe && base.OnInterceptTouchEvent(ev));
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
      return (!DisableSwipe && base.OnTouchEvent(e));
    }

    public override bool CanScrollHorizontally(int direction)
    {
      // Reporting no horizontal scroll lets parent views treat this pager as fixed when swiping is
      // disabled.
      return (!DisableSwipe && base.CanScrollHorizontally(direction));
    }

    public override bool ExecuteKeyEvent(KeyEvent @event)
    {
      // Blocks keyboard paging as well as touch while swiping is disabled.
      return (!DisableSwipe && base.ExecuteKeyEvent(@event));
    }

    #endregion Overrides
  }
}
