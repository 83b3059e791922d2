// Stand-in for the Android phone running "Asistent Link": reads bluetooth.ini like the Bluetooth
// stand-in, listens on its device's port and prints each command the Dialer sends, and sends each
// line typed on its input (*cntrlload, *touchup, *smlst..., any text) to the Dialer's listener.
// phone [DEVICE]: the device named, else the first paired one.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using InTheHand.Net;

namespace phone
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.InputEncoding = Console.OutputEncoding = new UTF8Encoding(false);
            string[] device = BluetoothSettings.Devices.First(d => args.Length > 0 ? d[0] == args[0] : d[2] == "1");
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(device[3]));
            listener.Start();
            Console.WriteLine(device[0] + ": čekám na port " + device[3]);
            new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient dialer = listener.AcceptTcpClient())
                        Console.WriteLine("< " + new StreamReader(dialer.GetStream(), Encoding.UTF8).ReadToEnd().TrimEnd('\r'));
                }
            }) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    using (TcpClient dialer = new TcpClient())
                    {
                        dialer.Connect(IPAddress.Loopback, BluetoothSettings.Port);
                        byte[] data = Encoding.UTF8.GetBytes(line);
                        dialer.GetStream().Write(data, 0, data.Length);
                    }
                }
                catch (SocketException Ex)
                {
                    Console.WriteLine("! " + Ex.Message);
                }
            }
        }
    }
}
