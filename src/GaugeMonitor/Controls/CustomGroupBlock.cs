/*
 * Block that shows the number of the selected group, or a placeholder text when no group is
 * selected. Update reads MainApplication.CurrentData and fills a single child row in the
 * container. It creates that row on the first call and reuses it afterwards.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using CoreLibrary;

namespace GaugeMonitor.Controls
{
  public class CustomGroupBlock : AbstractCustomBlock
  {
    private LayoutInflater _inflater;
    private TextView _textField;
    private LinearLayout _container;

    public CustomGroupBlock(Context context) : base(context)
    { }

    public CustomGroupBlock(Context context, IAttributeSet attrs) : base(context, attrs)
    { }

    public CustomGroupBlock(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    { }

    public CustomGroupBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    { }

    public override void Update()
    {
      var gi = MainApplication.CurrentData.Group;
      // A negative group index means no selection: the container is hidden and the default text
      // shown.
      if (gi < 0)
      {
        _container.Visibility = ViewStates.Gone;
        _textField.Visibility = ViewStates.Visible;
        return;
      }
      _textField.Visibility = ViewStates.Gone;
      _container.Visibility = ViewStates.Visible;

      View span;
      // At most one row is ever added here, so later calls keep overwriting that same row.
      if (_container.ChildCount > 0)
      {
        span = _container.GetChildAt(0);
      }
      else
      {
        span = _inflater.Inflate(Resource.Layout.view_custom_list_item, _container, false);
        _container.AddView(span);
      }

      var tv = span.FindViewById<TextView>(Resource.Id.tv_custom_list_item);
      // The group number is shown 1-based, so group index 0 appears as 1.
      tv.Text = string.Format(Context.GetText(Resource.String.list_group_group_format), gi + 1);
    }

    /// <summary>
    /// Runs from the base constructor; it inflates the layout into this view and sets the
    /// placeholder text before any Update.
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
