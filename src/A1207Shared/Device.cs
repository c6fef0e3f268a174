/*
 * Serializable device record; Status is not a DataMember, so only Name, Address and Serial are
 * written.
 */
using System.Runtime.Serialization;

namespace A1207Shared
{
    [DataContract]
    public class Device
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string Address;

        [DataMember]
        public string Serial;

        public DeviceStatus Status;
    }
}
