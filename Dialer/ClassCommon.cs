namespace Dialer
{
    /// <summary>
    /// Values shared by Form1, the key hook and the data channel.
    /// </summary>
    public static class ClassCommon
    {
        // Virtual-key code of the hot key and its modifiers: 1 Alt, 2 Ctrl, 4 Shift.
        public static int HotKeyCode = 32;
        public static int HotKeyShift = 4;
        // Set when the hot key was pressed; Form1's timer sends "listen;" and clears it.
        public static volatile bool HotKey = false;
        // Set when a client's request waits in the data channel.
        public static volatile bool NewRequest = false;
        public static string DeviceList = "";
        public static string PairedDevice = "";
    }
}
