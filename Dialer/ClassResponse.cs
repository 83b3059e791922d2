using System;
using System.IO;

namespace Dialer
{
    /// <summary>
    /// Values that a script started by Form1 gives back: each is a file named after the value
    /// (ScriptRet) in the program's folder, into which the script writes its answer.
    /// </summary>
    public class ClassResponse
    {
        public void SetValue(String Name, String Value)
        {
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + Name, Value);
        }

        public String CheckValue(String Name)
        {
            try
            {
                return File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + Name).Trim();
            }
            catch (IOException)
            {
                return "";
            }
        }
    }
}
