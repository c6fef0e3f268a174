/*
 * Image button that repeats its click while it is held. Touch down starts a System.Timers.Timer
 * that first fires after _delay ms. Each tick is posted to the UI thread, calls CallOnClick, and
 * cuts the interval to _updateTime ms. Release or cancel stops the timer and restores the initial
 * delay. SingleClick turns repeating off, leaving a normal click that can vibrate. For example,
 * holding for 800 ms yields ticks at about 500, 600, 700 and 800 ms.
 */
using System;
using System.Timers;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

using CoreLibrary.Utils;

namespace GaugeMonitor.Controls
{
    public class RepeatImageButton : AppCompatImageButton
    {
        private readonly Timer _repeatTimer;
        private readonly Vibrator _vibrator;
        /// <summary>
        /// This is the wait in ms before the first repeat of a press.
        /// </summary>
        private int _delay = 500;
        /// <summary>
        /// This is the interval in ms between later repeats.
        /// </summary>
        private int _updateTime = 100;

        public bool SingleClick { get; set; }
        public bool EnableVibrate { get; set; } = true;
        /// <summary>
        /// This becomes true on the first repeat tick and false on release. Ticks counts repeats
        /// since the last touch down.
        /// </summary>
        public bool IsStarted { get; protected set; }
        public int Ticks { get; protected set; }

        public RepeatImageButton(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public RepeatImageButton(Context context)
            : this(context, null) { }

        public RepeatImageButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // Timer is created by this constructor, which the context-only one calls too; the
            // handle constructor leaves it null.
            _repeatTimer = new Timer(_delay) {Enabled = false, AutoReset = true};
            // The handler runs on a timer thread, not the UI thread.
            _repeatTimer.Elapsed += RepeatTimerOnElapsed;

            _vibrator = (Vibrator)context.GetSystemService(Context.VibratorService);
        }

        public override bool PerformClick()
        {
            // In repeat mode the vibration happens on touch down instead, so the click does not
            // vibrate a second time.
            if (SingleClick && EnableVibrate)
                PerformVibrate();
            
            return base.PerformClick();
        }

        protected void PerformVibrate()
        {
            // API 26 and later need a VibrationEffect. Older APIs take the duration directly.
            if (BuildHelper.IsAtLeastAPI26())
                _vibrator.Vibrate(VibrationEffect.CreateOneShot(EVROLIN.Const.DEFAULT_VIBRATE_TIME, VibrationEffect.DefaultAmplitude));
            else
                _vibrator.Vibrate(EVROLIN.Const.DEFAULT_VIBRATE_TIME);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!SingleClick)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        Ticks = 0;
                        _repeatTimer.Enabled = true;
                        _repeatTimer.Start();
                        if (EnableVibrate)
                            PerformVibrate();
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        _repeatTimer.Stop();
                        // The interval is restored so the next press again waits _delay before
                        // repeating.
                        _repeatTimer.Interval = _delay;
                        IsStarted = false;
                        break;
                }
            }
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Runs on a timer thread, so each tick is posted to the UI thread, where click handlers
        /// run and where a release has already stopped the timer.
        /// </summary>
        protected void RepeatTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            Post(() =>
            {
                if (!_repeatTimer.Enabled)
                    return;
                IsStarted = true;
                Ticks++;
                // From now on, ticks come every _updateTime ms until release.
                _repeatTimer.Interval = _updateTime;
                CallOnClick();
            });
        }
    }
}
