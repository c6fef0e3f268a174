/*
 * Checkable image button with a secondary State value, both shown through drawable states. A click
 * first checks the button. Clicks while it is checked call NextState, which here only raises
 * StateChanging; MultiStateButton overrides it to change State. The Checked and State setters
 * raise their events and refresh drawables only on a real change. Both values are saved and
 * restored through StateSavedState.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;

namespace GaugeMonitor.Controls
{
    public class StateButton : AppCompatImageButton, ICheckable
    {
        public StateButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public StateButton(Context context)
            : base(context) { }

        public StateButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            var ta = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.StateButton, 0, 0);
            try
            {
                // The fields are set directly, so inflation raises no events. Missing attributes
                // keep the enum default and false.
                _state = (StateButtonType) ta.GetInteger(Resource.Styleable.StateButton_state, (int) _state);
                _checked = ta.GetBoolean(Resource.Styleable.StateButton_checked, _checked);
            }
            finally
            {
                ta.Recycle();
            }
        }

        public event EventHandler<StateButtonChangedEventArgs> StateChanged;
        public event EventHandler CheckedChanged;
        public event EventHandler StateChanging;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;

                    // The event fires before the drawable refresh, so listeners such as
                    // StateButtonsGroup see the new Checked value.
                    OnCheckedChanged(EventArgs.Empty);

                    RefreshDrawableState();
                }
            }
        }

        public StateButtonType State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;

                    var args = new StateButtonChangedEventArgs { State = _state };

                    OnStateChanged(args);

                    RefreshDrawableState();
                }
            }
        }

        public void Toggle()
        {
            // Toggle can uncheck the button, which a click never does.
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            // State changes before base.PerformClick, so click listeners see the updated state.
            if (!_checked)
                Checked = true;
            else
                NextState();

            return base.PerformClick();
        }

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // One slot is reserved for state_checked.
            var states = base.OnCreateDrawableState(extraSpace + 1);
            if (_checked)
                MergeDrawableStates(states, StateChecked);

            return states;
        }

        protected virtual void NextState()
        {
            OnStateChanging(EventArgs.Empty);
        }

        protected override IParcelable OnSaveInstanceState()
        {
            // State is stored as an int to fit the parcel.
            return new StateSavedState(base.OnSaveInstanceState())
            {
                Checked = Checked,
                State = (int) State
            };
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // Values are restored through the setters, so events fire when they differ from the
            // current ones. Checked is set before State.
            if (state is StateSavedState savedState)
            {

                base.OnRestoreInstanceState(savedState.SuperState);
                
                Checked = savedState.Checked;
                
                State = (StateButtonType) savedState.State;
            }
            else
            {
                // Any other saved state is passed through untouched.
                base.OnRestoreInstanceState(state);
            }
        }

        protected virtual void OnStateChanged(StateButtonChangedEventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        protected virtual void OnStateChanging(EventArgs e)
        {
            StateChanging?.Invoke(this, e);
        }

        private StateButtonType _state;
        private bool _checked;

        /// <summary>
        /// These are single-attribute arrays merged into the drawable state set. Only StateChecked
        /// is used here, and the rest are used by MultiStateButton.
        /// </summary>
        protected static int[] StateChecked = { Android.Resource.Attribute.StateChecked };
        protected static int[] StateOne = {Resource.Attribute.state_one};
        protected static int[] StateTwo = {Resource.Attribute.state_two};
        protected static int[] StateThree = {Resource.Attribute.state_three};
        protected static int[] StateFour = {Resource.Attribute.state_four};
        protected static int[] StateFive = {Resource.Attribute.state_five};
    }
}
