/*
 * Interface for fetching a page and extracting XPath-selected content as text.
 */
namespace wshweb
{
    public interface Iwebtext
    {
        string GetBody(string url, string Xpath,string delim);
        string GetBodyHtml(string url, string Xpath,string delim);
    }
}
