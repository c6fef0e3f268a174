/*
 * Wraps Newtonsoft.Json with one set of options: camelCase property names, null members left out,
 * reference loops skipped, and indented output only when asked.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace EVROLIN.Utils
{
	public static class JsonSerializer
	{

		/// <summary>
		/// serialization
		/// </summary>
		/// <param name="data"></param>
		/// <param name="pretty"></param>
		/// <returns></returns>
		public static string Serialize(object data, bool pretty = false) {
			return JsonConvert.SerializeObject(data, new JsonSerializerSettings {
				Formatting = pretty ? Formatting.Indented : Formatting.None,
				ContractResolver = new CamelCasePropertyNamesContractResolver(),
				NullValueHandling = NullValueHandling.Ignore,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			});
		}

		/// <summary>
		/// deserialization
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="data"></param>
		/// <returns></returns>
		public static T Deserialize<T>(string data) {
			// Uses the library defaults rather than the camelCase resolver, relying on Json.NET's
			// case-insensitive name matching to read what Serialize wrote.
			return JsonConvert.DeserializeObject<T>(data);
		}

	}
}
