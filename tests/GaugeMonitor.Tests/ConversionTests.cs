/*
 * Checks EVROLIN's MathHelper conversions between millimetres and inches and between velocity
 * units, the counter and number formats, decimal parsing, and the scale step of a DistanceAxis in
 * inches.
 */
using EVROLIN;
using EVROLIN.Utils;
using Xunit;

namespace GaugeMonitor.Tests
{
	/// <summary>EVROLIN's unit conversions and the number formats the screens show.</summary>
	public class ConversionTests
	{
		[Fact]
		public void UnitsConvertBothWays()
		{
			Assert.Equal(1.0, MathHelper.MmToInch(25.4), 12);
			Assert.Equal(50.8, MathHelper.InchToMm(2), 12);
			// Converting to inches and back returns the same millimetres, while Mm leaves a value
			// unchanged.
			Assert.Equal(25.4, MathHelper.ToMeasureValueRevert(MathHelper.ToMeasureValue(25.4, MeasureUnit.Inch), MeasureUnit.Inch), 12);
			Assert.Equal(12.5, MathHelper.ToMeasureValue(12.5, MeasureUnit.Mm));
			// 5920 converts to 0.2331 and back to 5920 within 9 places.
			Assert.Equal(0.2331, MathHelper.VelocityMetricToAmerican(5920), 4);
			Assert.Equal(5920, MathHelper.VelocityAmericanToMetric(MathHelper.VelocityMetricToAmerican(5920)), 9);
			Assert.Equal(0.0123, MathHelper.MmToM(12.3), 12);
		}

		/// <summary>
		/// Millimetres get two decimals with two integer digits, until rounding reaches 100, which
		/// keeps one decimal. Inches below 1 get three decimals.
		/// </summary>
		[Theory]
		[InlineData(5.0, MeasureUnit.Mm, "05.00")]
		[InlineData(12.345, MeasureUnit.Mm, "12.35")]
		[InlineData(99.96, MeasureUnit.Mm, "100.0")]
		[InlineData(0.5, MeasureUnit.Inch, "0.500")]
		[InlineData(10.5, MeasureUnit.Inch, "10.50")]
		public void CounterFormatFollowsMagnitudeAndUnit(double value, MeasureUnit unit, string expected)
		{
			Assert.Equal(expected, MathHelper.FormatCounter(value, unit));
		}

		sealed class Axis : EVROLIN.Classes.DistanceAxis
		{
			/// <summary>
			/// Exposes the protected CalcScaleStep.
			/// </summary>
			public double Step(double range) => CalcScaleStep(range);
		}

		[Fact]
		public void ANarrowInchAxisGetsAStep()
		{
			Android.App.ActivityThread.Init(Storage.NewFolder());
			AppSettings.Unit = MeasureUnit.Inch;

			// Runs on a task with a 2 s wait, so a step search that never ends fails the test
			// instead of hanging it.
			var step = System.Threading.Tasks.Task.Run(() => new Axis().Step(0.2));

			Assert.True(step.Wait(2000), "the step search ends");
			Assert.Equal(0.08, step.Result);
		}

		[Fact]
		public void NumbersFormatAndParseWithADot()
		{
			Assert.Equal("3.14", MathHelper.FormatNumber(3.14159, 2));
			Assert.Equal("0.2331", MathHelper.FormatNumber(0.23307, 4));
			Assert.Equal("5920", MathHelper.FormatNumber(5920, 0));
			// 10 mm is 0.3937 in, shown to two decimals.
			Assert.Equal("0.39", MathHelper.FormatMeasureValueAuto(10, MeasureUnit.Inch));
			Assert.Equal(2.5, MathHelper.NumberFromString("2.5", 0.0));
			Assert.Equal(2.5, MathHelper.NumberFromString("2,5", 0.0));
			Assert.Equal(7.0, MathHelper.NumberFromString("", 7.0));
			// With an int default, "2.5" returns the default 3.
			Assert.Equal(3, MathHelper.NumberFromString("2.5", 3));
		}
	}
}
