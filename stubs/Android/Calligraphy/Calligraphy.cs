// Stand-in for the Calligraphy font library: its configuration is kept, its context wrapper passes
// the context through (no text is drawn here, so fonts do nothing visible).
using Android.Content;

namespace Calligraphy
{
	public sealed class CalligraphyConfig : Java.Lang.Object
	{
		CalligraphyConfig(string fontPath, int attrId)
		{
			FontPath = fontPath;
			AttrId = attrId;
		}

		public string FontPath { get; }

		public int AttrId { get; }

		internal static CalligraphyConfig Default { get; private set; }

		public static void InitDefault(CalligraphyConfig config) => Default = config;

		public sealed class Builder : Java.Lang.Object
		{
			string _fontPath;
			int _attrId;

			public Builder SetDefaultFontPath(string fontPath)
			{
				_fontPath = fontPath;
				return this;
			}

			public Builder SetFontAttrId(int attrId)
			{
				_attrId = attrId;
				return this;
			}

			public CalligraphyConfig Build() => new CalligraphyConfig(_fontPath, _attrId);
		}
	}

	public sealed class CalligraphyContextWrapper : ContextWrapper
	{
		CalligraphyContextWrapper(Context baseContext) : base(baseContext)
		{
		}

		public static ContextWrapper Wrap(Context baseContext) => new CalligraphyContextWrapper(baseContext);
	}
}
