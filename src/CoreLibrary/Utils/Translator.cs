/*
 * Looks up a string resource by name in the app's own package and returns its text, or returns the
 * given name unchanged when no such resource exists.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;

namespace CoreLibrary.Utils
{
	public class Translator
	{
		public static string Translate(Context context, string value)
		{
			int stringId = context.Resources.GetIdentifier(value, "string", context.PackageName);
			
			// GetIdentifier returns 0 for an unknown name, so unknown keys fall back to the raw
			// value.
			if (stringId <= 0)
			{
				return value;
			}
			
			return context.GetString(stringId);
		}
		
		public static string TranslateMaterial(Context context, string value)
		{
			// Material names get a "Material." prefix, so "Steel" is looked up as
			// "Material.Steel".
			int materialId = context.Resources.GetIdentifier("Material." + value, "string", context.PackageName);
			
			if (materialId <= 0)
			{
				return value;
			}
			
			return context.GetString(materialId);
		}
	}
}
