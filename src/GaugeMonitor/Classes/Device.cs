/*
 * Extends the shared Device data contract with an Android BluetoothDevice reference.
 */
using System.Runtime.Serialization;
using Android.Bluetooth;

using A1207Shared;

namespace GaugeMonitor.Classes
{
    [DataContract]
    public class Device : A1207Shared.Device
    {
        public BluetoothDevice BtDevice;
    }
}
