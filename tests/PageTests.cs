/*
 * Sends GET requests through app.Get the way the web content would, and reads the JSON reply: the
 * "payload" field on success, and "status" and "path" otherwise. Covers the lists of installed and
 * available languages, Bible versions and messages, the install request with its progress overlay,
 * and requests that match no handler or carry an unusable number. Values is shared with
 * SermonPageTests to pull one field out of each payload item.
 */
using BradeNex.Service;
using MessageHubMobile.ViewModel;
using Newtonsoft.Json.Linq;

namespace MHM.Tests;

/// <summary>
/// The languages, installs, Bible versions and messages that the page asks for, and requests
/// that nothing answers.
/// </summary>
[Collection("App")]
public class PageTests(AppFixture app)
{
    [Fact]
    public void Contents_ListInstalledLanguagesWithTheirMessageAndBibles()
    {
        app.EnsureInstalled("en");
        // The entry for English pairs the language with its message entry and its Bible versions,
        // here only KJV.
        var english = app.Get("contents")["payload"]!.Single(contents => (string?)contents["language"]!["code"] == "en");
        Assert.Equal("English Messages", (string?)english["message"]!["name"]);
        Assert.Equal("KJV", (string?)Assert.Single(english["bibleVersions"]!)["version"]);
    }

    [Fact]
    public void Languages_InstalledAvailableOneAndUnknown()
    {
        app.EnsureInstalled("en");
        // Only installed languages are listed, so "de" is absent even though
        // Messages_ListOneAndUnknown finds a message entry for it.
        var installed = Values(app.Get("languages"), "code");
        Assert.Contains("en", installed);
        Assert.DoesNotContain("de", installed);
        // A regional code is left out, though it starts with a supported one.
        Assert.Equal(["en", "fr"], Values(app.Get("languages/available"), "code"));
        Assert.Equal("English", (string?)app.Get("languages/en")["payload"]!["name"]);
        // An unknown code is answered with status 404 rather than an empty payload.
        Assert.Equal(404, (int)app.Get("languages/xx")["status"]!);
    }

    [Fact]
    public void Install_PutsTheOverlayUpUntilItIsAnswered()
    {
        // French is removed first so the request below runs a real install and raises the overlay.
        new InstallService().UninstallLanguage("fr", false);
        var overlay = new List<bool>();
        // Records each IsInstalling change in order. The expected [true, false] means the overlay
        // went up once and came down once by the time Get returned.
        app.ViewModel.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(MainViewModel.IsInstalling)) overlay.Add(app.ViewModel.IsInstalling);
        };

        Assert.True((bool)app.Get("languages/fr/install")["payload"]!);
        Assert.Equal([true, false], overlay);
        // The header and label are still set after the overlay comes down, and the label carries
        // the name of French's message entry.
        Assert.Equal("Installing", app.ViewModel.InstallHeader);
        Assert.Equal("Messages en français", app.ViewModel.InstallLabel);
        Assert.True(LanguageService.Instance.FindByCode("fr")!.Installed);
    }

    [Fact]
    public void BibleVersions_AllByLanguageOneAndUnknown()
    {
        app.EnsureInstalled("en");
        app.EnsureInstalled("fr");
        // With no language, the versions of all installed languages come back, KJV then LSG. With
        // "en", only the English versions come back.
        Assert.Equal(["KJV", "LSG"], Values(app.Get("bibleversions"), "version"));
        Assert.Equal(["KJV"], Values(app.Get("bibleversions/en"), "version"));
        Assert.Equal("King James Version", (string?)app.Get("bibleversions/en/KJV")["payload"]!["name"]);
        Assert.Equal(404, (int)app.Get("bibleversions/en/XYZ")["status"]!);
    }

    [Fact]
    public void Messages_ListOneAndUnknown()
    {
        app.EnsureInstalled("en");
        // The message list also holds "de" and "es-MX", which the language lists above leave out.
        Assert.Equal(["de", "en", "es-MX", "fr"], Values(app.Get("messages"), "code"));
        Assert.Equal("English Messages", (string?)app.Get("messages/en")["payload"]!["name"]);
        Assert.Equal(404, (int)app.Get("messages/xx")["status"]!);
    }

    [Fact]
    public void Requests_ThatNothingAnswersOrThatFail()
    {
        var unanswered = app.Get("nothing/here");
        Assert.Equal(404, (int)unanswered["status"]!);
        // The reply to an unmatched request echoes the path it was sent with.
        Assert.Equal("nothing/here", (string?)unanswered["path"]);
        // A book number past Int32 stays a string, which the handler's cast rejects.
        Assert.Equal(400, (int)app.Get("languages/en/bibles/KJV/books/99999999999/chapters/1")["status"]!);
    }

    /// <summary>
    /// Throws if the reply has no payload, while an item without the field adds null to the list.
    /// </summary>
    internal static List<string?> Values(JObject response, string name) =>
        response["payload"]!.Select(item => (string?)item[name]).ToList();
}
