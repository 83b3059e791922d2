// Stand-in for 32feet.NET (InTheHand.Net), which no registry here serves and which needs a
// Bluetooth radio and a phone. Only the members that the Dialer calls. RFCOMM is carried over TCP on
// loopback; the devices in reach (name, address, paired or not, port) and the PC's own listening
// port come from bluetooth.ini beside the program, read each time they are needed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace InTheHand.Net
{
    public static class BluetoothSettings
    {
        static IEnumerable<string[]> Values(string key)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bluetooth.ini")))
            {
                int eq = line.IndexOf('=');
                if (!line.StartsWith("#") && eq > 0 && line.Substring(0, eq).Trim() == key)
                    yield return line.Substring(eq + 1).Split(';').Select(v => v.Trim()).ToArray();
            }
        }

        // The PC's listening port.
        public static int Port
        {
            get { return int.Parse(Values("port").First()[0]); }
        }

        // NAME, ADDRESS, PAIRED, PORT of each device.
        public static IEnumerable<string[]> Devices
        {
            get { return Values("device"); }
        }
    }

    public class BluetoothAddress
    {
        readonly string address;
        internal readonly int Port;

        internal BluetoothAddress(string address, int port)
        {
            this.address = address;
            Port = port;
        }

        public override string ToString()
        {
            return address;
        }
    }

    public class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        public BluetoothAddress Address { get; private set; }
        public Guid Service { get; private set; }
    }
}

namespace InTheHand.Net.Bluetooth
{
    // Service class ids of the Bluetooth assigned numbers.
    public static class BluetoothService
    {
        public static readonly Guid RFCommProtocol = new Guid("00000003-0000-1000-8000-00805F9B34FB");
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
        public static readonly Guid Handsfree = new Guid("0000111E-0000-1000-8000-00805F9B34FB");
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(string[] device)
        {
            DeviceName = device[0];
            DeviceAddress = new BluetoothAddress(device[1], int.Parse(device[3]));
            Authenticated = device[2] == "1";
        }

        public string DeviceName { get; private set; }
        public BluetoothAddress DeviceAddress { get; private set; }
        public bool Authenticated { get; private set; }
    }

    public class BluetoothClient : IDisposable
    {
        readonly TcpClient tcp;

        public BluetoothClient() : this(new TcpClient()) { }

        internal BluetoothClient(TcpClient tcp)
        {
            this.tcp = tcp;
        }

        public bool Connected
        {
            get { return tcp.Connected; }
        }

        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            return BluetoothSettings.Devices.Select(d => new BluetoothDeviceInfo(d)).ToArray();
        }

        public void Connect(BluetoothAddress address, Guid service)
        {
            // The service Guid is ignored, and the port comes from the device's line in
            // bluetooth.ini; 32feet.NET instead looks up that service's RFCOMM channel on the
            // device.
            tcp.Connect(IPAddress.Loopback, address.Port);
        }

        public void Connect(BluetoothEndPoint remoteEP)
        {
            Connect(remoteEP.Address, remoteEP.Service);
        }

        public NetworkStream GetStream()
        {
            return tcp.GetStream();
        }

        public void Close()
        {
            tcp.Close();
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }

    public class BluetoothListener
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, BluetoothSettings.Port);

        /// <summary>
        /// The service Guid is ignored here, whereas 32feet.NET's listener publishes a service
        /// record for it; the port is the ini's port= value, read when the listener is constructed.
        /// </summary>
        public BluetoothListener(Guid service) { }

        public void Start()
        {
            listener.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        public bool Pending()
        {
            return listener.Pending();
        }

        public BluetoothClient AcceptBluetoothClient()
        {
            return new BluetoothClient(listener.AcceptTcpClient());
        }
    }
}
