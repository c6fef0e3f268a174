/*
 * Fixed values shared across the app: the default language, vibrate time, decimal counts used when
 * formatting each unit, and the material used when none is stored.
 */
namespace EVROLIN {
	/// <summary>
	/// app hardcoded constants
	/// </summary>
	public class Const {
		public const string DEVELOPER_PIN = "1234";
		public const string DEFAULT_LANGUAGE = "en";
		public const int DEFAULT_VIBRATE_TIME = 10;
		public const int DEFAULT_DECIMALS_MM = 1;
		public const int DEFAULT_DECIMALS_INCH = 2;
		public const int DEFAULT_DECIMALS_VELOCITY_METRIC = 0;
		public const int DEFAULT_DECIMALS_VELOCITY_AMERICAN = 4;
		public const int DEFAULT_DECIMALS_THICKNESS = 2;

		public static Material DefaultMaterial = new Material {
			Id = "1",
			Title = "Steel",
			Value = 5920
		};

	}
}
