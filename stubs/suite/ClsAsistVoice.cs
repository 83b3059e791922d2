// Stand-in for asistVoice, the suite's speech program, which is not on this machine: each text it
// would speak is written to standard output.
using System;

namespace Dialer
{
    public static class ClsAsistVoice
    {
        public static void Init() { }

        public static void AddRef(int hWnd) { }

        public static void RemoveRef(int hWnd) { }

        public static void SayIt(String Text)
        {
            Console.WriteLine("asistVoice: " + Text);
        }
    }
}
