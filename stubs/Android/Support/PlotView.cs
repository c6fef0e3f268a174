// Stand-in for OxyPlot.Xamarin.Android: the view that shows an OxyPlot model. OxyPlot.Core does
// the model's work (axes, series, updates); nothing is rendered, and touches become OxyPlot touch
// events for the model's controller.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using OxyPlot;

namespace OxyPlot.Xamarin.Android
{
	public class PlotView : global::Android.Views.View, IPlotView
	{
		PlotModel _model;

		public PlotView(Context context) : base(context)
		{
		}

		public PlotView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public PlotView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected PlotView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>Screen density: OxyPlot works in device-independent units.</summary>
		public double Scale => Context.Resources.DisplayMetrics.Density;

		public PlotModel Model
		{
			get => _model;
			set
			{
				if (_model == value)
					return;
				((IPlotModel)_model)?.AttachPlotView(null);
				_model = value;
				((IPlotModel)_model)?.AttachPlotView(this);
				InvalidatePlot(true);
			}
		}

		public IPlotController Controller { get; set; }

		Model IView.ActualModel => _model;

		public PlotModel ActualModel => _model;

		IController IView.ActualController => ActualController;

		public IPlotController ActualController => Controller ?? (Controller = new PlotController());

		public OxyRect ClientArea => new OxyRect(0, 0, Width / Scale, Height / Scale);

		/// <summary>Updates the model (and its axes) for the view's size, as a render would.</summary>
		public void InvalidatePlot(bool updateData = true)
		{
			if (_model == null)
				return;
			((IPlotModel)_model).Update(updateData);
			((IPlotModel)_model).Render(new NullRenderContext(), ClientArea.Width, ClientArea.Height);
		}

		/// <summary>
		/// The tracker, zoom rectangle, clipboard and cursor calls do nothing in this stub, while
		/// the OxyPlot view shows or applies them.
		/// </summary>
		public void HideTracker()
		{
		}

		public void HideZoomRectangle()
		{
		}

		public void SetClipboardText(string text)
		{
		}

		public void SetCursorType(CursorType cursorType)
		{
		}

		public void ShowTracker(TrackerHitResult trackerHitResult)
		{
		}

		public void ShowZoomRectangle(OxyRect rectangle)
		{
		}

		/// <summary>A render context that measures text roughly and draws nothing.</summary>
		sealed class NullRenderContext : RenderContextBase
		{
			public override void DrawLine(System.Collections.Generic.IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
			{
			}

			public override void DrawPolygon(System.Collections.Generic.IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
			{
			}

			public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
			{
			}

			public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight) =>
				new OxySize((text?.Length ?? 0) * fontSize * 0.6, fontSize);
		}
	}

	public static class ExtensionMethods
	{
		/// <summary>
		/// Only the first pointer is read here; OxyPlot's extension gives one point for each
		/// pointer of the event.
		/// </summary>
		public static ScreenPoint[] GetTouchPoints(this MotionEvent e, double scale) =>
			new[] { new ScreenPoint(e.GetX() / scale, e.GetY() / scale) };

		public static OxyTouchEventArgs ToTouchEventArgs(this MotionEvent e, double scale) =>
			new OxyTouchEventArgs(e.GetTouchPoints(scale), new ScreenPoint[0]);
	}
}
