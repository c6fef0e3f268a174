using System;

namespace EVROLIN.Utils {
    public static class ArrayHelper {

		/// <summary>
		/// init array with values
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="length"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static T[] InitArray<T>(int length, T value) {
			// A negative length throws. With a length of zero the result is an empty array.
			var result = new T[length];
			for (int i = 0; i < length; i++) {
				result[i] = value;
			}
			return result;
		}

		/// <summary>
		/// init array with zero
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="length"></param>
		/// <returns></returns>
		public static T[] InitZerosArray<T>(int length) {
			// T must be convertible from int through IConvertible; other types throw at runtime.
			return InitArray<T>(length, (T)Convert.ChangeType(0, typeof(T)));
		}

		/// <summary>
		/// init array with ones
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="length"></param>
		/// <returns></returns>
		public static T[] InitOnesArray<T>(int length) {
			return InitArray<T>(length, (T)Convert.ChangeType(1, typeof(T)));
		}

		/// <summary>
		/// finding of minimal value of array
		/// </summary>
		/// <param name="array"></param>
		/// <param name="minIndex"></param>
		/// <param name="minValue"></param>
		public static void Min(this double[] array, ref int minIndex, ref double minValue) {
			// On an empty array the method returns index 0 with double.MaxValue. A NaN element
			// never compares lower, so it is never chosen.
			minIndex = 0;
			minValue = double.MaxValue;
			int dataLen = array.Length;
			for (int i = 0; i < dataLen; ++i) {
				if(array[i] < minValue) {
					minIndex = i;
					minValue = array[i];
				}
			}
		}

		/// <summary>
		/// finding of minimal value of array
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public static void Min(short[] array, out int index, out int value) {
			// On an empty array the method returns index 0 with short.MaxValue. Ties keep the
			// first index.
			index = 0;
			value = short.MaxValue;
			int dataLen = array.Length;
			for (int i = 0; i < dataLen; ++i) {
				if (array[i] < value) {
					index = i;
					value = array[i];
				}
			}
		}

		/// <summary>
		/// finding of maximal value of array
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public static void Max(this short[] array, ref int index, ref int value) {
			// On an empty array the method returns index 0 with short.MinValue. Ties keep the
			// first index.
			index = 0;
			value = short.MinValue;
			int dataLen = array.Length;
			for (int i = 0; i < dataLen; ++i) {
				if (array[i] > value) {
					index = i;
					value = array[i];
				}
			}
		}

		/// <summary>
		/// finding of maximal abs value of array
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public static void MaxAbs(this short[] data, out int index, out int value) {
			// An empty array throws here. The result is an int because Math.Abs of short.MinValue
			// is 32768, which does not fit in a short.
			index = 0;
			value = Math.Abs((int)data[0]);

			int dataLen = data.Length;
			for (int i = 1; i < dataLen; ++i) {
				int tmp = Math.Abs((int)data[i]);
				if (tmp > value) {
					value = tmp;
					index = i;
				}
			}
		}

		/// <summary>
		/// getting subarray from current array
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="array"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public static T[] GetSubArray<T>(this T[] array, int from, int to) {
			// Both from and to are inclusive. For example, from 2 to 4 copies 3 elements. When to
			// equals from - 1 the result is an empty array.
			int len = to - from + 1;
			var result = new T[len];
			Array.Copy(array, from, result, 0, len);
			return result;
		}

		/// <summary>
		/// change values of array
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="array"></param>
		/// <param name="value"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		public static void ChangeValues<T>(this T[] array, T value, int from, int to) {
			// The upper bound is inclusive, so to must be below array.Length.
			for (int i = from; i <= to; ++i) {
				array[i] = value;
			}
		}

		/// <summary>
		/// Rotates rather than shifts: the last element wraps to index 0. For example, {1,2,3}
		/// becomes {3,1,2}. An empty array throws.
		/// </summary>
		public static T[] ShiftRight<T>(this T[] array) {
			int arrLen = array.Length;
			var result = new T[arrLen];
			Array.Copy(array, 0, result, 1, arrLen - 1);
			result[0] = array[arrLen - 1];
			return result;
		}

		/// <summary>
		/// Rotates left: the first element wraps to the end. For example, {1,2,3} becomes {2,3,1}.
		/// </summary>
		public static T[] ShiftLeft<T>(this T[] array) {
			int arrLen = array.Length;
			var result = new T[arrLen];
			Array.Copy(array, 1, result, 0, arrLen - 1);
			result[arrLen - 1] = array[0];
			return result;
		}

	}
}
