using System;
using wshweb;

namespace example
{
    /// <summary>
    /// Does a COM client's part: example URL XPATH DELIMITER [html] prints GetBody, or GetBodyHtml
    /// with "html".
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            Iwebtext web = new WebText();
            Console.WriteLine(args.Length > 3 && args[3] == "html" ? web.GetBodyHtml(args[0], args[1], args[2]) : web.GetBody(args[0], args[1], args[2]));
        }
    }
}
