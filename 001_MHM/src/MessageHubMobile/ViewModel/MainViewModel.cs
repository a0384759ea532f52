/*
 * Connects the main view's header bar and install overlay to the hybrid web page. InitWebView
 * subscribes to the page's raw JSON messages. OnPageMessage either applies a header at once or
 * runs Answer on a pool thread. Answer passes the request through the handler chain built in the
 * constructor, then sends the result back through Send. Send serializes with camel-case names and
 * dispatches on the web view's dispatcher. Until InitWebView has set the web view, Send drops
 * every message, including themes, font sizes and answers.
 */
using BradeNex.Service;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MessageHubMobile.Model;
using MHM.Model;
using MHM.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MessageHubMobile.ViewModel;

/// <summary>
/// Binds MainView's header and install overlay, and answers the web page's messages: a request
/// goes down the handler chain and its response goes back to the page as JSON; a header message
/// sets the header. The README describes the messages.
/// </summary>
public partial class MainViewModel : ObservableObject
{
    private const string BACK_EVENT = "back";
    private const string TITLE_EVENT = "title";
    /// <summary>
    /// Camel-case names turn C# properties such as Payload into payload, which is the form the test
    /// host reads from the page side.
    /// </summary>
    private static readonly JsonSerializerSettings jsonSettings = new() { ContractResolver = new CamelCasePropertyNamesContractResolver() };

    private readonly IRequestHandler requestHandler;
    private HybridWebView.HybridWebView? webView;
    /// <summary>
    /// These hold the icons of the last header message. The tap commands read their EventName, so
    /// tapping a slot that has no icon sends nothing.
    /// </summary>
    private HeaderIconNav? leftIcon1, leftIcon2, rightIcon1, rightIcon2;

    [ObservableProperty] private string headerTitle = string.Empty;
    [ObservableProperty] private bool isContentsHeaderVisible;
    [ObservableProperty] private bool isBackButtonVisible;
    [ObservableProperty] private bool isTitleIconVisible;
    [ObservableProperty] private string leftIcon1Text = string.Empty;
    [ObservableProperty] private bool isLeftIcon1Visible;
    [ObservableProperty] private string leftIcon2Text = string.Empty;
    [ObservableProperty] private bool isLeftIcon2Visible;
    [ObservableProperty] private string rightIcon1Text = string.Empty;
    [ObservableProperty] private bool isRightIcon1Visible;
    [ObservableProperty] private string rightIcon2Text = string.Empty;
    [ObservableProperty] private bool isRightIcon2Visible;
    [ObservableProperty] private bool isInstalling;
    [ObservableProperty] private string installHeader = string.Empty;
    [ObservableProperty] private string installLabel = string.Empty;
    [ObservableProperty] private double installProgress;

    public MainViewModel()
    {
        // The reporters write straight into the bound install properties, so each report from the
        // install service updates the overlay's header, label and progress.
        var installService = new InstallService
        {
            iTitle = new Reporter<string>(title => InstallHeader = title),
            iStatus = new Reporter<string>(status => InstallLabel = status),
            iProgress = new Reporter<double>(progress => InstallProgress = progress),
        };
        // SermonRequestHandler answers every sermon path itself, so it ends the chain.
        requestHandler = new ContentsRequestHandler();
        // Each SetNext is called on what the previous SetNext returned, so the links are appended
        // one after another. This order is the order in which handlers are offered a request.
        requestHandler.SetNext(new LanguageRequestHandler())
            .SetNext(new InstallRequestHandler(installService))
            .SetNext(new MessageRequestHandler())
            .SetNext(new BibleVersionRequestHandler())
            .SetNext(new BibleRequestHandler())
            .SetNext(new SermonRequestHandler());
    }

    /// <summary>
    /// The language of the Bible or sermon content last requested.
    /// </summary>
    public string ContentLanguageCode { get; private set; } = string.Empty;

    /// <summary>
    /// When initialPath is given, it replaces the page the web view opens first. When it is null,
    /// the web view keeps the MainFile it already has.
    /// </summary>
    public void InitWebView(HybridWebView.HybridWebView webView, string? initialPath)
    {
        this.webView = webView;
        if (initialPath is not null)
        {
            webView.MainFile = initialPath;
        }
        webView.RawMessageReceived += (sender, message) => OnPageMessage(message);
    }

    public void HideBackButton() => IsBackButtonVisible = false;

    /// <summary>
    /// This goes out as {"theme": name}. Like events, it carries no requestId, so it never
    /// completes a request the test host is waiting on.
    /// </summary>
    public void SetWebViewTheme(string themeName) => Send(new { theme = themeName });

    public void SetWebViewFontSize(float size) => Send(new { fontSize = size });

    [RelayCommand]
    private void GoBack() => SendEvent(BACK_EVENT);

    [RelayCommand]
    private void TitleTapped() => SendEvent(TITLE_EVENT);

    [RelayCommand]
    private void LeftIcon1Tapped() => SendEvent(leftIcon1?.EventName);

    [RelayCommand]
    private void LeftIcon2Tapped() => SendEvent(leftIcon2?.EventName);

    [RelayCommand]
    private void RightIcon1Tapped() => SendEvent(rightIcon1?.EventName);

    [RelayCommand]
    private void RightIcon2Tapped() => SendEvent(rightIcon2?.EventName);

    /// <summary>
    /// A message with a header only sets the header, even if it also has a requestId. A message
    /// with neither, or the JSON literal null, is ignored. Requests go to Task.Run, so a slow
    /// handler such as an install does not block the thread that delivered the message.
    /// </summary>
    private void OnPageMessage(string message)
    {
        var pageMessage = JsonConvert.DeserializeObject<PageMessage>(message);
        if (pageMessage?.Header is not null)
        {
            SetHeader(pageMessage.Header);
        }
        else if (pageMessage?.RequestId is not null)
        {
            Task.Run(() => Answer(pageMessage));
        }
    }

    private void Answer(PageMessage request)
    {
        // The Bible path parser is tried first, then the sermon path parser. If neither finds a
        // code, the previous one is kept, so requests for other paths leave ContentLanguageCode
        // unchanged.
        ContentLanguageCode = BibleRequestHandler.GetLanguageCodeFromPath(request.Path)
            ?? SermonRequestHandler.GetLanguageCodeFromPath(request.Path) ?? ContentLanguageCode;
        // The install overlay stays up until the install is answered.
        var installing = InstallRequestHandler.IsInstallRequest(request.Path);
        if (installing)
        {
            IsInstalling = true;
        }
        object response;
        try
        {
            // Any method other than POST or DELETE is answered as GET, including a message without
            // a method, since PageMessage defaults it to GET. An explicit null method throws here
            // and so ends in the 400 below. A null result from the chain becomes a 404 that names
            // the path.
            response = request.Method.ToUpperInvariant() switch
            {
                "POST" => requestHandler.ProcessPostRequest(request.RequestId!, request.Path, request.Data),
                "DELETE" => requestHandler.ProcessDeleteRequest(request.RequestId!, request.Path, request.Data),
                _ => requestHandler.ProcessGetRequest(request.RequestId!, request.Path, request.SearchParams),
            } ?? new NotFoundResponse(request.RequestId!, request.Path, $"Nothing answers {request.Path}");
        }
        catch (Exception e)
        {
            // Any exception from a handler becomes status 400 with the exception's message, so the
            // page still gets an answer that carries its requestId.
            response = new InvalidResponse(request.RequestId!, request.Path, e.Message);
        }
        // This runs after the try/catch in both cases, so the overlay closes once the install has
        // its answer, whether it succeeded or failed.
        if (installing)
        {
            IsInstalling = false;
        }
        Send(response);
    }

    private void SetHeader(Header header)
    {
        HeaderTitle = header.Title;
        IsContentsHeaderVisible = header.IsVisible;
        IsBackButtonVisible = header.IsBackButtonVisible;
        IsTitleIconVisible = header.IsTitleIconVisible;
        // ElementAtOrDefault gives null past the end of the list. With one left icon, for example,
        // slot 2 is hidden and its text cleared. Icons beyond the second on each side are ignored.
        leftIcon1 = header.LeftIcons.ElementAtOrDefault(0);
        leftIcon2 = header.LeftIcons.ElementAtOrDefault(1);
        rightIcon1 = header.RightIcons.ElementAtOrDefault(0);
        rightIcon2 = header.RightIcons.ElementAtOrDefault(1);
        (LeftIcon1Text, IsLeftIcon1Visible) = (leftIcon1?.IconName ?? string.Empty, leftIcon1 is not null);
        (LeftIcon2Text, IsLeftIcon2Visible) = (leftIcon2?.IconName ?? string.Empty, leftIcon2 is not null);
        (RightIcon1Text, IsRightIcon1Visible) = (rightIcon1?.IconName ?? string.Empty, rightIcon1 is not null);
        (RightIcon2Text, IsRightIcon2Visible) = (rightIcon2?.IconName ?? string.Empty, rightIcon2 is not null);
    }

    /// <summary>
    /// Events go out as {"event": name}. The @ lets the C# keyword serve as the property name.
    /// </summary>
    private void SendEvent(string? eventName)
    {
        if (eventName is not null)
        {
            Send(new { @event = eventName });
        }
    }

    private void Send(object message)
    {
        var json = JsonConvert.SerializeObject(message, jsonSettings);
        // The JSON is built on the calling thread, which is often a pool thread from Answer. Only
        // the SendRawMessage call is dispatched.
        webView?.Dispatcher.Dispatch(() => webView.SendRawMessage(json));
    }

    /// <summary>
    /// Newtonsoft matches property names case-insensitively, so the page's camel-case fields fill
    /// these properties. The defaults cover fields the page leaves out: a message without
    /// searchParams gets an empty dictionary, and one without data gets an empty string.
    /// </summary>
    private class PageMessage
    {
        public string? RequestId { get; set; }
        public string Method { get; set; } = "GET";
        public string Path { get; set; } = string.Empty;
        public Dictionary<string, string> SearchParams { get; set; } = new();
        public string Data { get; set; } = string.Empty;
        public Header? Header { get; set; }
    }

    private class Header
    {
        public string Title { get; set; } = string.Empty;
        public bool IsVisible { get; set; }
        public bool IsBackButtonVisible { get; set; }
        public bool IsTitleIconVisible { get; set; }
        public List<HeaderIconNav> LeftIcons { get; set; } = new();
        public List<HeaderIconNav> RightIcons { get; set; } = new();
    }

    /// <summary>
    /// Reports on the caller's thread, so the overlay follows the install as it runs.
    /// </summary>
    private class Reporter<T>(Action<T> report) : IProgress<T>
    {
        public void Report(T value) => report(value);
    }
}
