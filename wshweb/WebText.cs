/*
 * Loads a web page with HtmlAgilityPack, selects nodes by XPath, and joins each node's content
 * followed by the delimiter. The joined string is then HTML-decoded once. The two methods differ
 * only in taking a node's plain text or its inner markup. The class is exposed to COM through the
 * interface.
 */
using System.Net;
using HtmlAgilityPack;
using System.Runtime.InteropServices;

namespace wshweb
{
    [ComVisible(true)]
    public class WebText: Iwebtext
    {
        public string GetBody(string url,string Xpath,string delim)
        {
            #region GetBody
           
          
            HtmlWeb web = new HtmlWeb();
            HtmlDocument doc = web.Load(url);
            
            string buff = "";
            HtmlNodeCollection nodes = doc.DocumentNode.SelectNodes(Xpath);
            // SelectNodes gives null when nothing matches, so the result is then an empty string.
            if (nodes != null)
            {
                foreach (HtmlNode node in nodes)
                {
                    // The delimiter follows every node, the last one included: nodes "a" and "b"
                    // with ";" give "a;b;".
                    buff = buff + node.InnerText+delim;
                }
            }
            // Decoding runs on the joined string, so entities inside delim are decoded too.
            string res = WebUtility.HtmlDecode(buff);

            #endregion
            return res;
           
        }

        public string GetBodyHtml(string url, string Xpath, string delim)
        {
            #region GetBodyHtml


            HtmlWeb web = new HtmlWeb();
            HtmlDocument doc = web.Load(url);

            string buff = "";
            HtmlNodeCollection nodes = doc.DocumentNode.SelectNodes(Xpath);
            if (nodes != null)
            {
                foreach (HtmlNode node in nodes)
                {
                    // Inner markup is decoded as well, so escaped entities inside it become
                    // literal characters.
                    buff = buff + node.InnerHtml + delim;
                }
            }
            string res = WebUtility.HtmlDecode(buff);

            #endregion
            return res;

        }
    }
}
