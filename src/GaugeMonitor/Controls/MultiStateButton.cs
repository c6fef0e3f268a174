/*
 * StateButton that cycles its State through up to five values and exposes each as a custom
 * drawable state attribute, so a selector drawable can show it. MaxStates comes from the maxStates
 * attribute and defaults to 5. Once the button is checked, each click calls NextState, which
 * advances State and wraps back to One.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace GaugeMonitor.Controls
{
    public class MultiStateButton : StateButton
    {
        public MultiStateButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public MultiStateButton(Context context)
            : base(context) { }

        public MultiStateButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            var ta = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.MultiStateButton, 0, 0);
            try
            {
                // The attribute is not capped here, unlike in the MaxStates setter.
                _maxStates = ta.GetInteger(Resource.Styleable.MultiStateButton_maxStates, MAX_STATES);
            }
            finally
            {
                ta.Recycle();
            }
        }

        public int MaxStates
        {
            get { return _maxStates; }
            set
            {
                if (_maxStates != value)
                {
                    _maxStates = value;

                    // The setter never allows more than MAX_STATES.
                    if (_maxStates > MAX_STATES)
                        _maxStates = MAX_STATES;

                    // A current State whose number no longer fits below the new count falls back
                    // to One.
                    if ((int) State > _maxStates - 1)
                        State = StateButtonType.One;

                    RefreshDrawableState();
                }
            }
        }

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // One extra slot is reserved for the state attribute. The base also reserves one for
            // checked, so two slots are added in total.
            var states = base.OnCreateDrawableState(extraSpace + 1);
            switch (State)
            {
                case StateButtonType.One:
                    MergeDrawableStates(states, StateOne);
                    break;
                case StateButtonType.Two:
                    MergeDrawableStates(states, StateTwo);
                    break;
                case StateButtonType.Three:
                    MergeDrawableStates(states, StateThree);
                    break;
                case StateButtonType.Four:
                    MergeDrawableStates(states, StateFour);
                    break;
                case StateButtonType.Five:
                    MergeDrawableStates(states, StateFive);
                    break;
            }
            return states;
        }

        protected override void NextState()
        {
            // The base raises StateChanging before State moves. The new State then raises
            // StateChanged through the base setter.
            base.NextState();
            // Go to next state
            var nextState = State + 1;
            // The enum value after the current one is used, and the cycle wraps to One once it
            // reaches MaxStates.
            if ((int)nextState >= MaxStates)
                nextState = StateButtonType.One;
            State = nextState;
        }

        private const int MAX_STATES = 5;

        /// <summary>
        /// This is used by constructors that read no attributes.
        /// </summary>
        private int _maxStates = MAX_STATES;
    }
}
