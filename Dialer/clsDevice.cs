using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace Dialer
{
    /// <summary>
    /// A Bluetooth device found in reach; ToString gives its name, which the ini's device= and the
    /// device dialog compare.
    /// </summary>
    public class clsDevice
    {
        public clsDevice(BluetoothDeviceInfo device_info)
        {
            DeviceName = device_info.DeviceName;
            Address = device_info.DeviceAddress;
            Authenticated = device_info.Authenticated;
        }

        public string DeviceName { get; set; }
        public BluetoothAddress Address { get; set; }
        public bool Authenticated { get; set; }

        public override string ToString()
        {
            return DeviceName;
        }
    }
}
