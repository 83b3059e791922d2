using System;
using System.Collections.Generic;
using System.IO;

namespace Dialer
{
    /// <summary>
    /// The actions of actions.def: a line "text=script" runs the script from the program's folder
    /// when the phone sends that text (case ignored); lines starting with '#' are comments.
    /// </summary>
    public class ClassActions
    {
        Dictionary<String, String> Actions = new Dictionary<String, String>(StringComparer.CurrentCultureIgnoreCase);

        public bool ReadFile(String FileName)
        {
            if (!File.Exists(FileName)) return false;
            foreach (String line in File.ReadAllLines(FileName))
            {
                int eq = line.IndexOf('=');
                if (!line.StartsWith("#") && eq > 0) Actions[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return true;
        }

        public String GetAction(String Text)
        {
            String Act;
            return Actions.TryGetValue(Text.Trim(), out Act) ? Act : "";
        }
    }
}
