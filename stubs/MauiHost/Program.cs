// Host stand-in: starts the app and plays its web page. Each line read is one page message; each
// message the app sends to the page is printed on one line. After a request it waits for the
// answer before it reads the next line.
using System.Collections.Concurrent;
using MauiHost;
using Newtonsoft.Json.Linq;

var webView = AppHost.Start().FindByName<HybridWebView.HybridWebView>("HybridWebView2");
var pending = new ConcurrentDictionary<string, TaskCompletionSource>();
webView.MessageSentToPage += (sender, message) =>
{
    Console.WriteLine(message);
    if ((string?)JObject.Parse(message)["requestId"] is string requestId && pending.TryRemove(requestId, out var answered))
    {
        answered.SetResult();
    }
};

string? line;
while ((line = Console.ReadLine()) is not null)
{
    try
    {
        var requestId = (string?)JObject.Parse(line)["requestId"];
        var answered = new TaskCompletionSource();
        if (requestId is not null)
        {
            pending[requestId] = answered;
        }
        webView.DeliverPageMessage(line);
        if (requestId is not null)
        {
            answered.Task.Wait();
        }
    }
    catch (Newtonsoft.Json.JsonReaderException e)
    {
        Console.Error.WriteLine($"Not a page message: {e.Message}");
    }
}
