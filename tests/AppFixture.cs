/*
 * Starts one update server on a temporary copy of the test data, and one app pointed at it, then
 * lets tests talk to the app as its page does. The server must be started before AppHost.Start.
 * Its address is known only after it binds, and it is set as UpdateServer__BaseURL before the app
 * is built. MHSEARCH_ROOT places the app's data under the same temporary root. Every message the
 * app sends is parsed and queued in Sent. A message whose requestId matches a pending Request
 * completes that call.
 */
using System.Collections.Concurrent;
using BradeNex.Service;
using MauiHost;
using MessageHubMobile.View;
using MessageHubMobile.ViewModel;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MHM.Tests;

/// <summary>
/// The services are singletons over one data folder, so every test shares one update server
/// stand-in (on a copy of its data) and one app, started as the host stand-in starts it.
/// </summary>
[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppFixture>;

public class AppFixture : IDisposable
{
    private readonly WebApplication server;
    private readonly ConcurrentDictionary<string, TaskCompletionSource<JObject>> pending = new();
    private int lastRequestId;

    public AppFixture()
    {
        var root = Directory.CreateTempSubdirectory("mhm-tests-").FullName;
        DataFolder = Path.Combine(root, "ServerData");
        CopyFolder(Path.Combine(AppContext.BaseDirectory, "Data"), DataFolder);
        // Port 0 lets the system choose a free port. server.Urls holds the real address once
        // StartAsync has returned.
        server = UpdateServer.UpdateServerApp.Create(["--urls", "http://127.0.0.1:0"], DataFolder);
        server.StartAsync().GetAwaiter().GetResult();

        Environment.SetEnvironmentVariable("MHSEARCH_ROOT", Path.Combine(root, "App"));
        Environment.SetEnvironmentVariable("UpdateServer__BaseURL", $"{server.Urls.First()}/api");
        Page = AppHost.Start();
        WebView = Page.FindByName<HybridWebView.HybridWebView>("HybridWebView2");
        WebView.MessageSentToPage += (sender, message) =>
        {
            var json = JObject.Parse(message);
            Sent.Enqueue(json);
            if ((string?)json["requestId"] is string requestId && pending.TryRemove(requestId, out var answered))
            {
                answered.SetResult(json);
            }
        };
    }

    public string DataFolder { get; }
    public MainView Page { get; }
    public MainViewModel ViewModel => (MainViewModel)Page.BindingContext;
    public HybridWebView.HybridWebView WebView { get; }
    public ConcurrentQueue<JObject> Sent { get; } = new();

    /// <summary>
    /// Sends one request as the page does and returns the app's answer to it.
    /// </summary>
    public JObject Request(string method, string path, object? searchParams = null, string? data = null)
    {
        // Interlocked keeps ids unique if requests come from several threads. The
        // TaskCompletionSource is registered before the message is delivered, because Answer runs
        // on a pool thread and can reply before DeliverPageMessage returns.
        var requestId = Interlocked.Increment(ref lastRequestId).ToString();
        var answered = pending[requestId] = new TaskCompletionSource<JObject>();
        // NullValueHandling.Ignore leaves out a missing searchParams or data, so the app's
        // PageMessage defaults apply instead of nulls.
        WebView.DeliverPageMessage(JsonConvert.SerializeObject(new { requestId, method, path, searchParams, data },
            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        Assert.True(answered.Task.Wait(TimeSpan.FromMinutes(1)), $"no answer to {path}");
        return answered.Task.Result;
    }

    public JObject Get(string path, object? searchParams = null) => Request("GET", path, searchParams);

    public void EnsureInstalled(string languageCode)
    {
        // This installs only when the language is unknown or not yet installed. Later calls reuse
        // the installed data, and tests share one app.
        if (LanguageService.Instance.FindByCode(languageCode)?.Installed != true)
        {
            new InstallService().InstallLanguage(languageCode).GetAwaiter().GetResult();
        }
    }

    private static void CopyFolder(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
    }

    public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
}
