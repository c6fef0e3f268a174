// Stand-in for Android.Views.GestureDetector: turns a view's touches into taps, double taps, long
// presses and scrolls for its listener.
using System;

namespace Android.Views
{
	public class GestureDetector : Java.Lang.Object
	{
		const int DoubleTapTimeout = 300;

		readonly IOnGestureListener _listener;
		MotionEvent _down;
		long _lastTapUp = -DoubleTapTimeout;

		public GestureDetector(Content.Context context, IOnGestureListener listener)
		{
			_listener = listener;
		}

		public bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
					_down = e;
					_longPressed = false;
					App.ActivityThread.Post(_longPress = () =>
					{
						_longPressed = true;
						_listener.OnLongPress(e);
					}, View.LongPressTimeout);
					return _listener.OnDown(e);
				case MotionEventActions.Move:
					// Any move cancels the long press and reports a scroll at once, whereas
					// Android's detector waits until the finger has moved past the touch slop.
					CancelLongPress();
					return _down != null && _listener.OnScroll(_down, e, _down.GetX() - e.GetX(), _down.GetY() - e.GetY());
				case MotionEventActions.Up:
					CancelLongPress();
					if (_down == null)
						return false;
					if (_longPressed)
					{
						_down = null;
						return true;
					}
					var handled = _listener.OnSingleTapUp(e);
					if (_listener is IOnDoubleTapListener doubleTap)
					{
						// A double tap is recognised here at the second Up, whereas Android calls
						// OnDoubleTap on the Down of the second tap; OnFling is never called here.
						if (e.EventTime - _lastTapUp < DoubleTapTimeout)
						{
							_lastTapUp = -DoubleTapTimeout;
							handled |= doubleTap.OnDoubleTap(_down);
						}
						else
						{
							_lastTapUp = e.EventTime;
							var down = _down;
							App.ActivityThread.Post(() =>
							{
								if (_lastTapUp == e.EventTime)
									doubleTap.OnSingleTapConfirmed(down);
							}, DoubleTapTimeout);
						}
					}
					_down = null;
					return handled;
			}
			return false;
		}

		Action _longPress;
		bool _longPressed;

		void CancelLongPress()
		{
			if (_longPress != null)
				App.ActivityThread.MainHandler.RemoveCallbacks(_longPress);
			_longPress = null;
		}

		public interface IOnGestureListener
		{
			bool OnDown(MotionEvent e);
			bool OnSingleTapUp(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnLongPress(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
		}

		public interface IOnDoubleTapListener
		{
			bool OnSingleTapConfirmed(MotionEvent e);
			bool OnDoubleTap(MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
		{
			public virtual bool OnDown(MotionEvent e) => false;
			public virtual bool OnSingleTapUp(MotionEvent e) => false;
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
			public virtual void OnLongPress(MotionEvent e)
			{
			}
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
			public virtual bool OnDoubleTap(MotionEvent e) => false;
		}
	}
}
