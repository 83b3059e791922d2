/*
 * Tests check WebText's two extractors, which fetch a page and return, for each node an XPath
 * matches, its text (GetBody) or inner HTML (GetBodyHtml) followed by a delimiter. Each test gets
 * its own local HttpListener serving one fixed UTF-8 page, which Dispose closes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using wshweb;
using Xunit;

public class WebTextTests : IDisposable
{
    const string Page = "<html><body><ul><li>první &amp; <b>druhá</b></li><li>třetí</li></ul></body></html>";
    readonly Iwebtext web = new WebText();
    readonly HttpListener server = new HttpListener();
    readonly string url;

    public WebTextTests()
    {
        // Port 0 lets the system choose a free port, and the probe stops at once so HttpListener
        // can bind it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        url = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        server.Prefixes.Add(url);
        server.Start();
        // A background thread answers every request with Page until Close makes GetContext throw,
        // which ends the loop.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(Page);
                    // The charset lets the Czech letters decode correctly.
                    c.Response.ContentType = "text/html; charset=utf-8";
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        server.Close();
    }

    [Fact]
    public void GetBodyGivesTheTextOfEachNodeFollowedByTheDelimiter()
    {
        // The text form decodes &amp; and drops the <b> tags.
        Assert.Equal("první & druhá;třetí;", web.GetBody(url, "//li", ";"));
    }

    [Fact]
    public void GetBodyHtmlGivesTheInnerHtml()
    {
        Assert.Equal("první & <b>druhá</b>|třetí|", web.GetBodyHtml(url, "//li", "|"));
    }

    [Fact]
    public void NoMatchGivesEmptyText()
    {
        // With no matching node both methods return an empty string.
        Assert.Equal("", web.GetBody(url, "//table", ";"));
        Assert.Equal("", web.GetBodyHtml(url, "//table", ";"));
    }
}
