using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Starts the site as the README does, with start-site on two free loopback ports, and stops it
/// after the tests of the "site" collection.
/// </summary>
public class SiteFixture : IDisposable
{
    private readonly Process _site;
    private readonly string _baseUrl;

    public SiteFixture()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start-site")))
            root = Path.GetDirectoryName(root);

        int port = FreePort();
        ProcessStartInfo start = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "start-site") + "\"");
        start.UseShellExecute = false;
        start.EnvironmentVariables["SITE_PORT"] = port.ToString();
        start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
        _site = Process.Start(start);
        _baseUrl = "http://127.0.0.1:" + port + "/";

        // The first request of a page compiles it.
        for (int tries = 0; ; tries++)
        {
            try { Get("GridViewPage.aspx"); break; }
            catch (WebException) when (tries < 120) { Thread.Sleep(500); }
        }
    }

    public void Dispose()
    {
        // SIGTERM, so that start-site ends both of its servers.
        Process.Start("kill", "-TERM " + _site.Id).WaitForExit();
        _site.WaitForExit(30000);
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public string Get(string path)
    {
        using (WebClient web = new WebClient())
            return web.DownloadString(_baseUrl + path);
    }

    /// <summary>
    /// Posts the page's form as a browser does: the hidden fields of a fresh GET, then the given
    /// name and value pairs.
    /// </summary>
    public string Post(string page, params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match hidden in Regex.Matches(Get(page), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
            form[hidden.Groups[1].Value] = hidden.Groups[2].Value;
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];

        using (WebClient web = new WebClient())
        {
            web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            return web.UploadString(_baseUrl + page, string.Join("&", form.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
        }
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture>
{
}

[Collection("site")]
public class SiteTests
{
    private readonly SiteFixture _site;

    public SiteTests(SiteFixture site)
    {
        _site = site;
    }

    [Fact]
    public void BothPagesAnswerAndChosenScriptIsServed()
    {
        Assert.Contains("grdView_HPClientGridContainer", _site.Get("GridViewPage.aspx"));
        string page = _site.Get("ChosenForm.aspx");

        string scripts = string.Concat(Regex.Matches(page, "<script src=\"/(WebResource.axd[^\"]+)\"")
            .Cast<Match>().Select(m => _site.Get(WebUtility.HtmlDecode(m.Groups[1].Value))));
        Assert.Contains("AbstractChosen", scripts);
    }
}
