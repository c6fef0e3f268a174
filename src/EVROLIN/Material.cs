using System.Linq;
using System.Runtime.Serialization;
using EVROLIN.Utils;


namespace EVROLIN {
	/// <summary>
	/// DataContract - material for measuring
	/// </summary>
	[DataContract()]
	public class Material {
		[DataMember()]
		public string Id;

		[DataMember()]
		public string Title;

		[DataMember()]
		public double Value;

		/// <summary>
		/// ToString object to json string 
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// ToString returns JSON, so the output of string formatting or concatenation on a
			// Material is its serialized form.
			return Serialize(this);
		}

		/// <summary>
		/// serialization to json string 
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string Serialize(Material data) {
			// Property names are camel-cased and null fields are left out, so a null Title is
			// omitted rather than written as null.
			return JsonSerializer.Serialize(data);
		}

		/// <summary>
		/// deserialization from json string
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static Material Deserialize(string data) {
			return JsonSerializer.Deserialize<Material>(data);
		}

	}
}
