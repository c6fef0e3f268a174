// Stand-in for the framework's Android.Resource (android.R): the framework ids and attrs the app
// names, with their real values.
namespace Android
{
	public sealed class Resource
	{
		public sealed class Attribute
		{
			public const int StateEnabled = 16842910;
			public const int StateChecked = 16842912;
			public const int StatePressed = 16842919;
			public const int StateSelected = 16842913;
		}

		public sealed class Id
		{
			public const int Content = 16908290;
			public const int List = 16908298;
		}

		public sealed class String
		{
			public const int Ok = 17039370;
			public const int Cancel = 17039360;
		}
	}
}
