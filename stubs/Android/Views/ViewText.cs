// Part of the Android stand-in: how a view reads on the phone's screen, for the screen print.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
	internal static class ViewText
	{
		/// <summary>The shown texts and images of a view and its children, in order (a list row).</summary>
		public static string Of(View view) => string.Join(" ", Parts(view).Where(p => p.Length > 0));

		static IEnumerable<string> Parts(View view)
		{
			if (!view.IsShownIn())
				yield break;
			yield return view.Describe();
			if (view is ViewGroup group)
				foreach (var child in group.ShownChildren)
					foreach (var part in Parts(child))
						yield return part;
		}

		static bool IsShownIn(this View view) => view.Visibility == ViewStates.Visible;
	}
}
