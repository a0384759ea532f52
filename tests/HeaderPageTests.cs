/*
 * Drives the main page the way the web content would, then checks what the page shows and what it
 * sends back. Page messages go in through app.WebView, and the page's messages to the web content
 * are read from app.Sent, where the last entry is the reply to the latest action. The helpers
 * below wrap these two channels. Every test in the "App" collection shares one AppFixture, so a
 * header or theme set here is still on the page for later tests.
 */
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json.Linq;

namespace MHM.Tests;

/// <summary>
/// The header, the page's look and the language of the content shown.
/// </summary>
[Collection("App")]
public class HeaderPageTests(AppFixture app)
{
    [Fact]
    public void HeaderMessage_SetsTheHeader_EachTapSendsItsEvent_AndTheBackButtonHides()
    {
        // The message gives one left icon and two right icons, so the second left slot has nothing
        // to show and must stay hidden while both right slots are filled.
        app.WebView.DeliverPageMessage("""
            {"header":{"title":"Genesis 1","isVisible":true,"isBackButtonVisible":true,"isTitleIconVisible":true,
             "leftIcons":[{"iconName":"L1","eventName":"menu"}],
             "rightIcons":[{"iconName":"R1","eventName":"search"},{"iconName":"R2","eventName":"share"}]}}
            """);
        Assert.Equal("Genesis 1", View<Label>("Title").Text);
        Assert.True(View<Grid>("Header").IsVisible);
        Assert.True(app.ViewModel.IsTitleIconVisible);
        Assert.Equal(("L1", true), (View<Button>("LeftIcon1").Text, View<Button>("LeftIcon1").IsVisible));
        Assert.False(View<Button>("LeftIcon2").IsVisible);
        Assert.Equal(("R2", true), (View<Button>("RightIcon2").Text, View<Button>("RightIcon2").IsVisible));

        // Each tap is checked by the "event" field of the newest message sent, so taps are read
        // one at a time and in order. The back button and the title send fixed names, and each
        // icon sends the eventName given in the header message.
        Assert.Equal("back", Tap(View<Button>("BackButton").Command));
        Assert.Equal("menu", Tap(View<Button>("LeftIcon1").Command));
        Assert.Equal("search", Tap(View<Button>("RightIcon1").Command));
        Assert.Equal("share", Tap(View<Button>("RightIcon2").Command));
        Assert.Equal("title", Tap(app.ViewModel.TitleTappedCommand));

        // Hiding the back button is a direct page call rather than a header message, and it must
        // still update the same button.
        app.Page.HideBackButton();
        Assert.False(View<Button>("BackButton").IsVisible);
    }

    [Fact]
    public void HeaderButtons_ChangeColourUnderThePointer()
    {
        var button = View<Button>("RightIcon1");
        // Single throws unless the button carries exactly one pointer recognizer.
        var pointer = button.GestureRecognizers.OfType<PointerGestureRecognizer>().Single();
        // Entering sets one background colour and leaving sets another, so the exit check shows
        // the colour changes again on exit rather than staying as it was under the pointer.
        Point(pointer, "SendPointerEntered", button);
        Assert.Equal(Color.FromRgba(239, 174, 0, 100), button.BackgroundColor);
        Point(pointer, "SendPointerExited", button);
        Assert.Equal(Color.FromRgba(0, 174, 239, 100), button.BackgroundColor);
    }

    [Fact]
    public void ThemeAndFontSize_ReachThePage()
    {
        app.Page.SetWebViewTheme("dark");
        Assert.Equal("dark", (string?)app.Sent.Last()["theme"]);
        app.Page.SetWebViewFontSize(18.5f);
        Assert.Equal(18.5, (double)app.Sent.Last()["fontSize"]!);
    }

    [Fact]
    public void ContentLanguageCode_IsTheLanguageOfTheContentLastRequested()
    {
        // Only paths that name a language change the code. The later "contents" request names
        // none, so the code stays "en" from the sermons request.
        app.Get("languages/fr/bibles/LSG/books");
        Assert.Equal("fr", app.Page.ContentLanguageCode);
        app.Get("languages/en/sermons");
        Assert.Equal("en", app.Page.ContentLanguageCode);
        app.Get("contents");
        Assert.Equal("en", app.Page.ContentLanguageCode);
    }

    private T View<T>(string name) where T : Element => app.Page.FindByName<T>(name);

    /// <summary>
    /// Runs the command with no parameter and returns the event name from the newest message sent,
    /// or null when that message has no event.
    /// </summary>
    private string? Tap(System.Windows.Input.ICommand command)
    {
        command.Execute(null);
        return (string?)app.Sent.Last()["event"];
    }

    /// <summary>
    /// Raises a pointer event as the platform does, through the recognizer's own entry point.
    /// </summary>
    private static void Point(PointerGestureRecognizer pointer, string send, View view) =>
        typeof(PointerGestureRecognizer).GetMethod(send, BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(pointer, [view, null, null, ButtonsMask.Primary]);
}
