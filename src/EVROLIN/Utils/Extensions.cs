/*
 * Extension helpers for cyclic next and previous stepping through an enum's declared values. The
 * rest are thin forwarders that let doubles call MathHelper's unit conversions and formatting in
 * method form.
 */
using System;

namespace EVROLIN.Utils {
	public static class Extensions {

		/// <summary>
		/// get next enum value
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="src"></param>
		/// <returns></returns>
		public static T NextValue<T>(this T src) where T : struct {
            // The struct constraint still admits non-enum types such as int, so the check runs at
            // run time.
            if (!typeof(T).IsEnum) {
                throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));
			}
			T[] Arr = (T[])Enum.GetValues(src.GetType());
			// Values come in Enum.GetValues order, sorted by underlying value, and stepping past
			// the last value wraps to the first. A value not declared in the enum gives IndexOf
			// -1, so the result is also the first value.
			int j = Array.IndexOf<T>(Arr, src) + 1;
            return Arr.Length == j ? Arr[0] : Arr[j];
		}

		/// <summary>
		/// get prevous enum value
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="src"></param>
		/// <returns></returns>
		public static T PrevValue<T>(this T src) where T : struct {
            if (!typeof(T).IsEnum) {
                throw new ArgumentException(String.Format("Argumnent {0} is not an Enum", typeof(T).FullName));
			}
			T[] Arr = (T[])Enum.GetValues(src.GetType());
			// Stepping before the first value wraps to the last. An undeclared value gives -2 and
			// also yields the last value.
			int j = Array.IndexOf<T>(Arr, src) - 1;
            return j >= 0 ? Arr[j] : Arr[Arr.Length - 1];
		}

		/// <summary>
		/// MathHelper's conversions and formats, in the extension form the views and screens call them in
		/// </summary>
		public static double ToMeasureValue(this double value, MeasureUnit mu = MeasureUnit.Mm) {
			return MathHelper.ToMeasureValue(value, mu);
		}

		public static double ToMeasureValueRevert(this double value, MeasureUnit mu = MeasureUnit.Mm) {
			return MathHelper.ToMeasureValueRevert(value, mu);
		}

		public static double InchToMm(this double value) {
			return MathHelper.InchToMm(value);
		}

		public static double MmToM(this double value) {
			return MathHelper.MmToM(value);
		}

		public static double VelocityMetricToAmerican(this double value) {
			return MathHelper.VelocityMetricToAmerican(value);
		}

		public static string FormatCounter(this double val, MeasureUnit unit = MeasureUnit.Mm) {
			return MathHelper.FormatCounter(val, unit);
		}

		/// <summary>
		/// A negative decimals value means no fixed count, so the number's default format is used.
		/// </summary>
		public static string FormatNumber(this double val, int decimals = -1) {
			return MathHelper.FormatNumber(val, decimals);
		}

		public static double Median(this double[] data) {
			return MathHelper.Median(data);
		}


	}
}
