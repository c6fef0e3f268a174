using System;

namespace EVROLIN.Utils {
	/// <summary>
	/// class for DateTime helper
	/// </summary>
	public static class DateTimeHelper {

		/// <summary>
		/// convert unix timestamp to datetime
		/// </summary>
		/// <param name="timestamp"></param>
		/// <returns></returns>
		public static DateTime TimestampToDatetime(long timestamp) {
			// Converts UTC seconds to local time. The returned DateTime has Kind Local.
			return DateTimeOffset.FromUnixTimeSeconds(timestamp).DateTime.ToLocalTime();
		}

		/// <summary>
		/// convert datetime to unix timestamp
		/// </summary>
		/// <param name="datetime"></param>
		/// <returns></returns>
		public static long DatetimeToTimestamp(DateTime datetime) {
			// ToLocalTime treats an Unspecified kind as UTC, so an unspecified input is shifted
			// before it is converted.
			return new DateTimeOffset(datetime.ToLocalTime()).ToUnixTimeSeconds();
		}
	}
}
