/*
 * Base for relative-layout blocks that show a slice of the current measurement data. Every
 * constructor calls the subclass's Init right after the base constructor, so the inflated child
 * views exist before any caller uses Update to refresh them.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace GaugeMonitor.Controls
{
  public abstract class AbstractCustomBlock : RelativeLayout
  {
    public abstract void Update();
    protected abstract void Init();

    protected AbstractCustomBlock(Context context) : base(context)
    {
      Init();
    }

    protected AbstractCustomBlock(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Init();
    }

    protected AbstractCustomBlock(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
      Init();
    }

    protected AbstractCustomBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      Init();
    }
  }
}
