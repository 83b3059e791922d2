using System;
using System.IO;
using System.Threading;

namespace Dialer
{
    /// <summary>
    /// The channel through which the asistVoice suite's programs hand requests to OkoAndroid
    /// (call;NUMBER, sms;NUMBER;TEXT, smslist;X, device;NAME) and get its answers (&lt;smslist&gt;...):
    /// two files in the folder of okoandroid.ini (DataSet\phonedir). A client writes request.txt;
    /// Open watches for it and sets ClassCommon.NewRequest; Read gives it once; Write puts the answer
    /// into answer.txt.
    /// </summary>
    public static class clsDataChannel
    {
        static string Folder = "";
        static Timer Watch = null;

        public static void Open()
        {
            string DataFold = (String)Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\software\evririo\asistVoice", "DataSet", "");
            Folder = DataFold + "\\phonedir\\";
            Watch = new Timer(state => { if (File.Exists(Folder + "request.txt")) ClassCommon.NewRequest = true; }, null, 0, 200);
        }

        public static String Read()
        {
            String request = "";
            try
            {
                request = File.ReadAllText(Folder + "request.txt").Trim();
                File.Delete(Folder + "request.txt");
            }
            catch (IOException Ex)
            {
                System.Diagnostics.Debug.WriteLine("clsDataChannel.Read " + Ex.Message);
            }
            return request;
        }

        public static void Write(String answer)
        {
            try
            {
                File.WriteAllText(Folder + "answer.txt", answer);
            }
            catch (IOException Ex)
            {
                System.Diagnostics.Debug.WriteLine("clsDataChannel.Write " + Ex.Message);
            }
        }

        public static void Close()
        {
            if (Watch != null) Watch.Dispose();
            Watch = null;
        }
    }
}
