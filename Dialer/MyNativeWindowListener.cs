using System;
using System.Windows.Forms;

namespace Dialer
{
    /// <summary>
    /// Listens on Form1's window handle from its creation to its end; every message goes on to the
    /// window.
    /// </summary>
    public class MyNativeWindowListener : NativeWindow
    {
        private Form1 parent;

        public MyNativeWindowListener(Form1 parent)
        {
            parent.HandleCreated += new EventHandler(this.OnHandleCreated);
            parent.HandleDestroyed += new EventHandler(this.OnHandleDestroyed);
            this.parent = parent;
        }

        internal void OnHandleCreated(object sender, EventArgs e)
        {
            AssignHandle(((Form)sender).Handle);
        }

        internal void OnHandleDestroyed(object sender, EventArgs e)
        {
            ReleaseHandle();
        }
    }

    /// <summary>
    /// Subclasses a window handle; every message goes on to the window.
    /// </summary>
    public class SubclassHWND : NativeWindow
    {
    }
}
