using System;
using ClassLibraryMIVERO;

namespace example
{
    /// <summary>
    /// Does a COM client's part: creates MiveroQuery as an ImyQuery, opens the catalogue named on the
    /// command line, then runs one command a line from standard input and prints its answer with the
    /// form feeds shown as line breaks. Arguments follow the command, separated by ';':
    /// sel KEY;INDEX, up, refresh, search NAZEV;AUTOR;ANOTACE;ROK;NAKLADATELSTVI;MISTO;ISBN;ORIGINAL;KLICOVA_SLOVA;VSE,
    /// details INDEX;ID, download INDEX;ID, fields INDEX;ID, free INDEX;ID, date D.M.YYYY, path,
    /// context, lastkey, error, info, query KEY.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Console.InputEncoding = Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            ImyQuery q = new MiveroQuery();
            Console.WriteLine("DataOpen: " + q.DataOpen(args[0]));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp);
                string[] a = (sp < 0 ? "" : line.Substring(sp + 1)).Split(';');
                string id = a.Length > 1 ? a[1] : "";
                int sel;
                int.TryParse(a[0], out sel);
                object res;
                switch (cmd)
                {
                    case "sel": res = q.OnListSelection(a[0], id.Length > 0 ? int.Parse(id) : 0); break;
                    case "up": res = q.LevelUp(); break;
                    case "refresh": res = q.RefreshList(); break;
                    case "search":
                        Array.Resize(ref a, 10);
                        res = q.Search(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8], a[9]);
                        break;
                    case "details": res = q.SelectedTitleDetails(sel, id); break;
                    case "download": res = q.SelectedTitleDownload(sel, id); break;
                    case "fields": res = q.SelectedTitleFields(sel, id); break;
                    case "free": res = q.IsFree(sel, id); break;
                    case "date": q.SetPubRefDate(a[0]); res = ""; break;
                    case "path": res = q.GetPath(); break;
                    case "context": res = q.ListContext(); break;
                    case "lastkey": res = q.GetLastPathKey(); break;
                    case "error": res = q.GetErrorMessage(); break;
                    case "info": res = q.GetInfo(); break;
                    case "query": res = q.DataQuery(a[0]); break;
                    default: res = "?"; break;
                }
                Console.WriteLine(res.ToString().Replace('\f', '\n'));
            }
        }
    }
}
