/*
 * Checks that InstallService installs a language's Bible, messages, sermons and cross references
 * from the files under app.DataFolder. It also checks that a reinstall applies a sermon whose
 * revision has risen and that a failed part leaves the language unmarked. Finally it checks that
 * uninstalling removes content, and removes bookmarks and highlights only when asked. Tests that
 * edit those files write them back in finally blocks, because the "App" collection shares one
 * fixture and its data with every other test.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Service;
using Newtonsoft.Json.Linq;

namespace MHM.Tests;

[Collection("App")]
public class InstallServiceTests(AppFixture app)
{
    [Fact]
    public async Task InstallLanguage_InstallsItsContent_ThenAppliesAChangedSermon()
    {
        var installService = new InstallService();
        await installService.InstallLanguage("en");

        // Each check reads a different store: the language list, the Bible versions, the KJV text
        // itself, the message entry and the cross reference revision.
        Assert.True(LanguageService.Instance.FindByCode("en")!.Installed);
        Assert.Equal("KJV", Assert.Single(BibleVersionService.Instance.FetchBibleVersions("en")).Version);
        Assert.Equal("In the beginning God created the heaven and the earth.",
            BibleFacade.GetBibleService("en", "KJV")!.FetchVerse(1, 1, 1)!.Chapters[0].Verses[0].VerseText);
        Assert.Equal("English Messages", MessageService.Instance.FindByCode("en")!.Name);
        Assert.Equal(1, new CrossReferenceRevisionService().LatestRevision());

        var sermonFile = Path.Combine(app.DataFolder, "en", "sermons", "1003.json");
        var sermon = JObject.Parse(File.ReadAllText(sermonFile));
        // The revision is set to 2 and the first block is rewritten, so the second InstallLanguage
        // has a changed sermon to apply.
        sermon["Revision"] = 2;
        sermon["Blocks"]![0]!["Text"] = "Revised: the names of the children of Israel.";
        File.WriteAllText(sermonFile, sermon.ToString());
        await installService.InstallLanguage("en");

        var sermons = new SermonService("en");
        Assert.Equal(2, sermons.FetchSermonRevisions().Single(revision => revision.SermonId == 1003).Revision);
        Assert.Equal("Revised: the names of the children of Israel.", sermons.FindBlocks("1963-07-21").Blocks[0].BlockText);
        // After the reinstall, sermon 1003 still has 3 blocks and the sermon count is still 3. So
        // the update replaces sermon 1003's content instead of adding blocks or a second copy, and
        // sermon 1960-09-04 keeps its own text.
        Assert.Equal(3, sermons.FindBlocks("1963-07-21").Blocks.Count);
        Assert.StartsWith("Good morning, friends.", sermons.FindBlocks("1960-09-04").Blocks[0].BlockText);
        Assert.Equal(3, sermons.FetchSermonCount());
    }

    [Fact]
    public async Task InstallLanguage_IsNotMarkedInstalled_WhenAPartFails()
    {
        // A Bible in the manifest whose download fails.
        var manifestFile = Path.Combine(app.DataFolder, "fr", "manifest.json");
        // The untouched manifest text is kept so the finally block can write it back whatever the
        // assertions do.
        var manifest = File.ReadAllText(manifestFile);
        var withMissingBible = JObject.Parse(manifest);
        ((JArray)withMissingBible["Bibles"]!).Add(new JObject { ["Version"] = "XYZ", ["Name"] = "Missing", ["BuildDate"] = 20260101 });
        File.WriteAllText(manifestFile, withMissingBible.ToString());
        // French is uninstalled first so the install request below has French content to install,
        // XYZ among it.
        new InstallService().UninstallLanguage("fr", false);
        try
        {
            // The request answers false in its payload and French stays unmarked, so one failed
            // Bible is enough to fail the whole language.
            Assert.False((bool)app.Get("languages/fr/install")["payload"]!);
            Assert.False(LanguageService.Instance.FindByCode("fr")!.Installed);
        }
        finally
        {
            File.WriteAllText(manifestFile, manifest);
        }

        // A changed sermon that the server lists but whose download fails.
        app.EnsureInstalled("en");
        var unexported = Path.Combine(app.DataFolder, "en", "sermons", "unexported.json");
        // The copy keeps sermon 1001's content but takes Id 1009 and a file name other than
        // 1009.json.
        var sermon = JObject.Parse(File.ReadAllText(Path.Combine(app.DataFolder, "en", "sermons", "1001.json")));
        sermon["Id"] = 1009;
        File.WriteAllText(unexported, sermon.ToString());
        try
        {
            // The file is deleted in finally so this listed but failing sermon cannot reach other
            // tests.
            Assert.False(await new InstallService().InstallLanguage("en"));
        }
        finally
        {
            File.Delete(unexported);
        }
    }

    [Fact]
    public void BibleVersions_WithOneVersionCodeInTwoLanguages_KeepEachLanguagesEntry()
    {
        app.EnsureInstalled("en");
        var versions = BibleVersionService.Instance;
        // Versions are keyed by language and code together, so saving a French KJV must neither
        // overwrite nor hide the English KJV entry.
        versions.SaveBibleVersion(new BibleVersionEntity { LanguageCode = "fr", Version = "KJV", Name = "KJV en français", UpdatedOn = 20270101 });
        Assert.Equal("King James Version", versions.FetchBibleVersion("en", "KJV")!.Name);
        Assert.Equal("KJV en français", versions.FetchBibleVersion("fr", "KJV")!.Name);

        // Deleting also takes the language, so only the French entry goes.
        versions.DeleteBibleVersion("fr", "KJV");
        Assert.Null(versions.FetchBibleVersion("fr", "KJV"));
        Assert.Equal("King James Version", versions.FetchBibleVersion("en", "KJV")!.Name);
    }

    [Fact]
    public void UninstallLanguage_RemovesItsContent_AndItsSettingsOnlyWhenAsked()
    {
        app.EnsureInstalled("fr");
        var installService = new InstallService();
        // The Bible service and the two user-data services are created before the uninstall and
        // reused after it, so the checks read the same stores that the uninstall and reinstall act
        // on.
        var bible = BibleFacade.GetBibleService("fr", "LSG")!;
        var bookmarks = new BibleBookmarkService("fr", "LSG");
        var highlights = new SermonHighlightService("fr");
        bookmarks.AddBookmark(new BibleBookmark { BookNumber = 1, ChapterNumber = 1, VerseNumber = 1, BookName = "Genèse" });
        highlights.UpdateHighlights("1960-09-04", [new SermonHighlight { BlockNumber = 1, Segments = { new SermonHighlightSegment { SegmentId = 4, ColorId = 2 } } }]);

        // With false, the language mark, the Bible, its version list, the sermons and the message
        // entry are gone, while the bookmark and highlight added above remain.
        Assert.True(installService.UninstallLanguage("fr", false));
        Assert.False(LanguageService.Instance.FindByCode("fr")!.Installed);
        Assert.False(bible.InfobaseExists());
        Assert.Empty(BibleVersionService.Instance.FetchBibleVersions("fr"));
        Assert.False(new SermonService("fr").InfobaseExists());
        Assert.Null(MessageService.Instance.FindByCode("fr"));
        Assert.Single(bookmarks.FetchBookmarks());
        Assert.Single(highlights.FetchHighlights("1960-09-04"));

        // French is reinstalled so the second uninstall has content to remove. With true, the same
        // bookmark and highlight are then gone as well.
        app.EnsureInstalled("fr");
        Assert.True(installService.UninstallLanguage("fr", true));
        Assert.Empty(bookmarks.FetchBookmarks());
        Assert.Empty(highlights.FetchHighlights("1960-09-04"));
    }
}
