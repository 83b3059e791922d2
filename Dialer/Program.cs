using System;
using System.Windows.Forms;

namespace Dialer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application; "/show" on the command line is read by
        /// Form1_Load.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
