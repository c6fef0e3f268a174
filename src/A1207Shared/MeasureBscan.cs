/*
 * Data contract for a saved B-scan: the plotted range and mode, plus one MeasureBscanItem per
 * reading, converted to and from JSON through EVROLIN.Utils.JsonSerializer. FileHelper writes
 * these to timestamped files and loads them back.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using EVROLIN.Utils;

namespace A1207Shared
{
    [DataContract]
    public class MeasureBscan
    {
        [DataMember]
        public IList<MeasureBscanItem> Items = new List<MeasureBscanItem>();

        [DataMember]
        public int Mode;

        [DataMember]
        public double MinX;

        [DataMember]
        public double MaxX;

        [DataMember]
        public double MinY;

        [DataMember]
        public double MaxY;

        public static string Serialize(MeasureBscan data, bool pretty = false)
        {
            return JsonSerializer.Serialize(data, pretty);
        }

        public static MeasureBscan Deserialize(string data)
        {
            return JsonSerializer.Deserialize<MeasureBscan>(data);
        }
    }

    /// <summary>
    /// One B-scan reading. Every field is a DataMember, so renaming one changes the JSON shape that
    /// saved files must match.
    /// </summary>
    [DataContract]
    public class MeasureBscanItem
    {
        [DataMember]
        public double Thickness;

        [DataMember]
        public bool IsOk;

        [DataMember]
        public int Gain;

        [DataMember]
        public int Method;

        [DataMember]
        public bool HasContact;
    }
}
