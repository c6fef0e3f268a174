using System;


namespace EVROLIN.Utils {
	/// <summary>
	/// class for logging 
	/// </summary>
	public class Log {

        /// <summary>
		/// debug message
        /// </summary>
        /// <param name="message"></param>
		public static void Debug(string message) {
		}

		/// <summary>
		/// error message
		/// </summary>
		/// <param name="message"></param>
		public static void Error(string message) {
            // All logging goes to standard output. Debug writes nothing.
            System.Console.WriteLine("Error: " + message);
        }

		/// <summary>
		/// warn message
		/// </summary>
		/// <param name="message"></param>
		public static void Warn(string message) {
            System.Console.WriteLine("Warn: " + message);
        }

		/// <summary>
		/// info message
		/// </summary>
		/// <param name="message"></param>
		public static void Info(string message) {
            System.Console.WriteLine("Info: " + message);
        }
	}
}
