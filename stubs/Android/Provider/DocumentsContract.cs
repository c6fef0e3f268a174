// Stand-in for Android.Provider's DocumentsContract: the document id that a document provider's
// uri carries, as the document picker answers it.
using Android.Net;

namespace Android.Provider
{
	public static class DocumentsContract
	{
		/// <summary>The id of a document uri, content://AUTHORITY/document/ID; any other uri is refused.</summary>
		public static string GetDocumentId(Uri documentUri)
		{
			var segments = documentUri.PathSegments;
			if (segments.Count < 2 || segments[0] != "document")
				throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
			return segments[1];
		}
	}
}
