/*
 * Probe description kept as JSON: ToString returns the serialized form that AppSettings.Probe
 * hands to the settings store, and Deserialize turns such text back into a Probe.
 */
using System.Runtime.Serialization;
using EVROLIN.Utils;

namespace A1207Shared
{
    [DataContract]
    public class Probe
    {
        [DataMember]
        public string Id;

        [DataMember]
        public string Title;

        [DataMember]
        public double Frequency;

        public override string ToString() => Serialize(this);

        public static string Serialize(Probe data, bool pretty = false)
        {
            return JsonSerializer.Serialize(data, pretty);
        }

        public static Probe Deserialize(string data)
        {
            return JsonSerializer.Deserialize<Probe>(data);
        }
    }
}
