// Stand-in for webtext.exe, the asistVoice suite's page reader that the Dialer's Help menu starts
// with okoandroid.htm: prints the text of the page named on its command line. It takes no other
// assembly, as Mono would look for one beside a path written with backslashes, not beside the program.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace webtext
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string body = Regex.Match(File.ReadAllText(args[0]), "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
            Console.WriteLine(WebUtility.HtmlDecode(Regex.Replace(body, "<[^>]*>", "")).Trim());
        }
    }
}
