using System.Windows.Forms;

namespace Dialer
{
    /// <summary>
    /// The hot key: while started, the key ClassCommon.HotKeyCode (a virtual-key code) pressed with
    /// the ClassCommon.HotKeyShift modifiers (1 Alt, 2 Ctrl, 4 Shift) sets ClassCommon.HotKey. An
    /// application message filter, which runs under Mono as on Windows; the keys go on as they came.
    /// </summary>
    public class ClsKeyHook : IMessageFilter
    {
        const int WM_KEYDOWN = 0x100;
        const int WM_SYSKEYDOWN = 0x104;

        public void KeyHookStart()
        {
            Application.AddMessageFilter(this);
        }

        public void KeyHookStop()
        {
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && (int)m.WParam == ClassCommon.HotKeyCode)
            {
                Keys mod = Control.ModifierKeys;
                int shift = ((mod & Keys.Alt) != 0 ? 1 : 0) + ((mod & Keys.Control) != 0 ? 2 : 0) + ((mod & Keys.Shift) != 0 ? 4 : 0);
                if (shift == ClassCommon.HotKeyShift) ClassCommon.HotKey = true;
            }
            return false;
        }
    }
}
