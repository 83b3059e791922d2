// Stand-in for WinMonitor, the suite's screen program, which is not on this machine: each touch
// gesture it would get is written to standard output.
using System;

namespace Dialer
{
    public static class ClassWmTouch
    {
        public static void SendCommand(String Gesture)
        {
            Console.WriteLine("WinMonitor: " + Gesture);
        }
    }
}
