// Stand-in for the HybridWebView control package, which no registry here serves: the members the
// app calls, and two hooks that a host uses in the platform's place.
using Microsoft.Maui.Controls;

namespace HybridWebView;

/// <summary>
/// A web view whose page and app talk in raw string messages. With no platform web view here, a
/// host delivers the page's messages through <see cref="DeliverPageMessage"/> and sees the app's
/// messages through <see cref="MessageSentToPage"/>.
/// </summary>
public class HybridWebView : View
{
    /// <summary>Folder of the app's package that holds the page's files.</summary>
    public string? HybridAssetRoot { get; set; }

    /// <summary>The page the web view opens first, relative to <see cref="HybridAssetRoot"/>.</summary>
    public string? MainFile { get; set; }

    /// <summary>A message the page sent to the app.</summary>
    public event EventHandler<string>? RawMessageReceived;

    /// <summary>Hook: a message the app sent to the page.</summary>
    public event EventHandler<string>? MessageSentToPage;

    public void SendRawMessage(string message) => MessageSentToPage?.Invoke(this, message);

    /// <summary>Hook: hands the app a message as the page would send it.</summary>
    public void DeliverPageMessage(string message) => RawMessageReceived?.Invoke(this, message);
}
