/*
 * LinearLayout that keeps at most one StateButton among its descendants checked, like a radio
 * group, and reports the checked button's id in CheckedId, or -1 for none. Views passed to AddView
 * are scanned recursively, including their nested children. A checked button found there becomes
 * the current one, and each StateButton's CheckedChanged is hooked. When a button becomes checked,
 * the group unchecks the previous one, with _protectFromCheckedChanged keeping that uncheck from
 * re-entering. Views nested into a child after it was added are not scanned.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GaugeMonitor.Controls
{
    public class StateButtonsGroup : LinearLayout
    {
        public StateButtonsGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public StateButtonsGroup(Context context)
            : base(context) { }

        public StateButtonsGroup(Context context, IAttributeSet attrs)
            : base(context, attrs) { }

        public event EventHandler<StateButtonsGroupChangedEventArgs> CheckedChanged;

        public int CheckedId
        {
            get { return _checkedId; }
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams prms)
        {
            InitChild(child);
            base.AddView(child, index, prms);
        }

        public void Check(int id)
        {
            // Re-checking the current id does nothing, while -1 always proceeds and clears. Each
            // button change also passes through ButtonOnCheckedChanged. For example, Check(5) with
            // 3 checked raises the group's CheckedChanged with -1, then 5, then 5 again.
            if (id != -1 && id == _checkedId)
                return;

            // uncheck to previous checked
            if (_checkedId != -1)
                SetCheckedStateForView(_checkedId, false);

            // check to new checked
            if (id != -1)
                SetCheckedStateForView(id, true);

            // current checked to new
            SetCheckedId(id);
        }

        public void ClearCheck()
        {
            Check(-1);
        }

        private void InitChild(View child)
        {
            if (child is StateButton button)
                InitStateButton(button);
            else if (child is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    InitChild(group.GetChildAt(i));
        }

        private void InitStateButton(StateButton button)
        {
            // A checked button being added replaces any earlier checked one. Its handler is
            // attached afterwards, so this check does not loop back.
            if (button.Checked)
            {
                // only one StateButton can be checked at once
                if (_checkedId != -1)
                    SetCheckedStateForView(_checkedId, false);
                SetCheckedId(button.Id);
            }

            button.CheckedChanged += ButtonOnCheckedChanged;
        }

        private void SetCheckedId(int id)
        {
            _checkedId = id;
            OnCheckedChanged(new StateButtonsGroupChangedEventArgs { CheckedId = _checkedId });
        }

        private void SetCheckedStateForView(int id, bool isChecked)
        {
            var checkedView = FindViewById(id);
            // Ids that are not found, or that are not StateButtons, are ignored.
            if (checkedView != null && checkedView is StateButton)
                ((StateButton)checkedView).Checked = isChecked;
        }

        protected void ButtonOnCheckedChanged(object sender, EventArgs eventArgs)
        {
            // The sender is always a StateButton, since only InitStateButton attaches this
            // handler.
            var button = (StateButton)sender;
            // This returns while the group itself is unchecking the previous button.
            if (_protectFromCheckedChanged)
                return;

            _protectFromCheckedChanged = true;
            // For example, with 3 checked and 5 clicked, 5 turns on. The group unchecks 3, whose
            // own event returns at the guard, and then records 5.
            if (_checkedId != -1)
                SetCheckedStateForView(_checkedId, false);
            _protectFromCheckedChanged = false;

            // A sender that was unchecked leaves no button checked.
            SetCheckedId(button.Checked ? button.Id : -1);
        }

        protected virtual void OnCheckedChanged(StateButtonsGroupChangedEventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        /// <summary>
        /// -1 means no button is checked.
        /// </summary>
        private int _checkedId = -1;
        private bool _protectFromCheckedChanged;
    }
}
