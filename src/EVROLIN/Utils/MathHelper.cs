using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Globalization;

namespace EVROLIN.Utils
{
    public class MathHelper
    {
        /// <summary>
		/// fixed tollerance
        /// </summary>
        public const double TOLERANCE = double.Epsilon;
		public const double GAIN_COEFFICIENT = 0.05;
		public const int FLOAT_SIZE = 4; // 4 bytes
		public const int INT_SIZE = 4; // 4 bytes


        #region formatting
        /// <summary>
		/// convert float value to string counter format
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
		public static string FormatCounter(double val, MeasureUnit unit = MeasureUnit.Mm) {
			// Three integer digits for values that round to 100.0 or more. The 99.95 cutoff avoids
			// "100.00" in the two-decimal format.
			if (val >= 99.95)
				return val.ToString("000.0").Replace(",", ".");

			// Inch values below 10 get three decimals. The 9.9995 cutoff stops rounding up to
			// "10.000".
			if (unit == MeasureUnit.Inch && val < 9.9995)
				return val.ToString("0.000").Replace(",", ".");

			// Uses the current culture, so the comma-to-dot replace normalizes the decimal
			// separator.
			return val.ToString("00.00").Replace(",", ".");
		}

		/// <summary>
		/// convert float value to string number format
		/// after checked locale
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static string FormatNumber(double val, int decimals = -1) {
			// For example, 3.14159 with decimals 2 gives "3.14". A negative decimals uses the
			// default round-trip-style format.
			return (val.ToString((decimals >= 0) ? "F" + decimals : "", CultureInfo.InvariantCulture)).Replace(",", ".");
		}

        /// <summary>
        /// Convert string to float number 
        /// after checked locale
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
		public static double NumberFromString(string text, double defaultValue = 0.0) {
			double result;
			// A comma is accepted as the decimal separator. A null text throws before parsing.
			if (!double.TryParse(text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) {
				return defaultValue;
			}
			return result;
		}

        /// <summary>
        /// Convert string to integer number 
        /// after checked locale
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
		public static int NumberFromString(string text, int defaultValue = 0) {
			int result;
			// Unlike the double overload, commas are not normalized, so "1,5" returns the default.
			if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				return defaultValue;
			}
			return result;
		}

		/// <summary>
		/// format measure value
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static string FormatMeasureValue(double value, MeasureUnit unit = MeasureUnit.Mm) {
			if (unit == MeasureUnit.Inch)
				return FormatNumber(value, Const.DEFAULT_DECIMALS_INCH);
			else
				return FormatNumber(value, Const.DEFAULT_DECIMALS_MM);
		}

		/// <summary>
		/// Format pure mm value to measure auto format
		/// </summary>
		/// <param name="value"></param>
		/// <param name="unit"></param>
		/// <returns></returns>
		public static string FormatMeasureValueAuto(double value, MeasureUnit unit = MeasureUnit.Mm) {
			if (unit == MeasureUnit.Inch)
				return FormatNumber(MathHelper.MmToInch(value), Const.DEFAULT_DECIMALS_INCH);
			else
				return FormatNumber(value, Const.DEFAULT_DECIMALS_MM);
		}
        #endregion


        #region math opearations
        /// <summary>
		/// The fix function rounds the elements of array toward zero, resulting in an array of integers.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
		public static double Fix(double value) {
            // Truncates toward zero: -2.7 gives -2 and 2.7 gives 2.
            return (value >= 0) ? Math.Floor(value) : Math.Ceiling(value);
		}

		/// <summary>
		/// swap value
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void Swap<T>(ref T a, ref T b) {
			T temp = a;
			a = b;
			b = temp;
		}

		public static int Sign(float number) {
			// Zero and NaN both return 1, never 0.
			return number < 0.0 ? -1 : 1;
		}

		public static int Sign(double number) {
			return number < 0.0 ? -1 : 1;
		}

		public static float Clamp(float x, float minval, float maxval) {
			// When minval is greater than maxval, the result is always maxval.
			return Math.Min(Math.Max(x, minval), maxval);
		}

		public static double Clamp(double x, double minval, double maxval) {
			return Math.Min(Math.Max(x, minval), maxval);
		}

		public static int Clamp(int x, int minval, int maxval) {
			return Math.Min(Math.Max(x, minval), maxval);
		}

		public static uint Clamp(uint x, uint minval, uint maxval) {
			return Math.Min(Math.Max(x, minval), maxval);
		}

		/// <summary>
		/// next power of 2 
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public static uint NextPower2(uint number) {
			// For example, 5 gives 8, and 8 stays 8. An input of 0 underflows to uint.MaxValue,
			// and the result wraps to 0.
			uint n = number - 1;
			uint n2 = n | (n >> 1);
			uint n4 = n2 | (n2 >> 2);
			uint n8 = n4 | (n4 >> 4);
			uint n16 = n8 | (n8 >> 8);
			uint n32 = n16 | (n16 >> 16);
			return n32 + 1;
		}

		/// <summary>
		/// median of array of numbers
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static double Median(double[] data) {
			int dataLen = data.Length;
			// Sorts a copy so the caller's array is not reordered. An empty array throws.
			double[] array = data.GetSubArray(0, dataLen - 1);
			for (int i = 0; i < dataLen; ++i) {
				for (int j = i + 1; j < dataLen; ++j) {
					if (array[i] > array[j]) {
						var tmp = array[j];
						array[j] = array[i];
						array[i] = tmp;
					}
				}
			}
			// For example, with length 4, jj is 1 and the median averages indices 1 and 2. With
			// length 5, index 2 is used.
			int jj = dataLen / 2 - 1;
			double result;
			if (dataLen % 2 == 0) {
				result = (array[jj + 1] + array[jj]) / 2;
			} else {
				result = array[jj + 1];
			}
			return result;
		}

		public static double MmToInch(double value) {
			return value / 25.4;
		}

		public static double InchToMm(double value) {
			return value * 25.4;
		}

		public static double VelocityMetricToAmerican(double value) {
			// Converts m/s to in/µs: 5920 m/s gives about 0.2331.
			return value / 25400;
		}

		public static double VelocityAmericanToMetric(double value) {
			return value * 25400;
		}

		public static double ToMeasureValue(double value, MeasureUnit mu = MeasureUnit.Mm) {
			if (mu == MeasureUnit.Inch)
				return MathHelper.MmToInch(value);
			else
				return value;
		}

		public static double ToMeasureValueRevert(double value, MeasureUnit mu = MeasureUnit.Mm) {
			if (mu == MeasureUnit.Inch)
				return MathHelper.InchToMm(value);
			else
				return value;
		}

		/// <summary>
		/// convert millimeters to meters
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double MmToM(double value) {
			return value / 1000;
		}

        public static double GetCalculatedGain(double gainInDb) {
            // Decibels to an amplitude ratio: 20 dB gives 10^(20*0.05), which is 10.
            return Math.Pow(10, gainInDb * GAIN_COEFFICIENT);
        }
        #endregion
    }
}
