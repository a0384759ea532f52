/*
 * Checks the app's Bible request paths for KJV in the installed English data through the shared
 * fixture. It covers book and chapter listing, counts, search options and paging, sermon
 * cross-references, and bookmark and highlight updates. Each constructor call ensures English is
 * installed, which installs it only while it is missing. The expected texts and numbers come from
 * the small test data set: for example, Genesis has two chapters, and chapter 1 has three verses.
 */
using Newtonsoft.Json.Linq;

namespace MHM.Tests;

[Collection("App")]
public class BiblePageTests
{
    private const string KJV = "languages/en/bibles/KJV";
    private readonly AppFixture app;

    public BiblePageTests(AppFixture app)
    {
        this.app = app;
        app.EnsureInstalled("en");
    }

    [Fact]
    public void Books_ListInBookOrder()
    {
        // Books come in book order, not by name. Exodus, which sorts first alphabetically, follows
        // Genesis, and Matthew comes before John.
        Assert.Equal(["Genesis", "Exodus", "Matthew", "John"], PageTests.Values(app.Get($"{KJV}/books"), "bookName"));
    }

    [Fact]
    public void Chapter_WithAndWithoutASearchHighlight_AndItsNeighbours()
    {
        var verses = app.Get($"{KJV}/books/1/chapters/1")["payload"]!["chapters"]![0]!["verses"]!;
        Assert.Equal(3, verses.Count());
        Assert.Equal("And God said, Let there be light: and there was light.", (string?)verses[2]!["verseText"]);

        var marked = app.Get($"{KJV}/books/1/chapters/1", new { searchText = "light" })["payload"]!["chapters"]![0]!["verses"]!;
        Assert.Equal("And God said, Let there be \u0002light\u0003: and there was \u0002light\u0003.", (string?)marked[2]!["verseText"]);
        Assert.Equal("In the beginning God created the heaven and the earth.", (string?)marked[0]!["verseText"]);

        var second = app.Get($"{KJV}/books/1/chapters/2")["payload"]!["chapters"]![0]!;
        // The tuples are (book, chapter). Genesis 2 points back to Genesis 1 and forward to Exodus
        // 1, and Exodus 1 points back to Genesis 2, so neighbours cross book boundaries.
        Assert.Equal((1, 1), Nav(second["previousChapter"]!));
        Assert.Equal((2, 1), Nav(second["nextChapter"]!));
        Assert.Equal((1, 2), Nav(app.Get($"{KJV}/books/2/chapters/1")["payload"]!["chapters"]![0]!["previousChapter"]!));
    }

    [Fact]
    public void Counts_AndOneVerse()
    {
        Assert.Equal(2, (int)app.Get($"{KJV}/books/1/chapters/count")["payload"]!["count"]!);
        Assert.Equal(3, (int)app.Get($"{KJV}/books/1/chapters/1/verses/count")["payload"]!["count"]!);
        var verse = app.Get($"{KJV}/books/43/chapters/1/verses/2")["payload"]!;
        Assert.Equal("John", (string?)verse["bookName"]);
        Assert.Equal("The same was in the beginning with God.", (string?)Assert.Single(verse["chapters"]![0]!["verses"]!)["verseText"]);
        // John 1 has no verse 9 in this data, so the answer is status 404 rather than an empty
        // payload.
        Assert.Equal(404, (int)app.Get($"{KJV}/books/43/chapters/1/verses/9")["status"]!);
    }

    [Fact]
    public void Search_FiltersByTestament_MatchesAnExactPhrase_AndPages()
    {
        Assert.Equal(["Genesis 1:1", "John 1:1", "John 1:2"], References(new { searchText = "beginning" }));
        // In this data, filter "1" keeps only John's verses and filter "2" keeps only Genesis, so
        // each value selects one testament.
        Assert.Equal(["John 1:1", "John 1:2"], References(new { searchText = "beginning", filter = "1" }));
        Assert.Equal(["Genesis 1:1"], References(new { searchText = "beginning", filter = "2" }));
        Assert.Equal(["Genesis 2:2", "Genesis 2:3"], References(new { searchText = "day seventh" }));
        // Without match, the words may appear in any order. With match "1", the exact phrase is
        // required, so "day seventh" finds nothing while "seventh day" finds both verses.
        Assert.Empty(References(new { searchText = "day seventh", match = "1" }));
        Assert.Equal(["Genesis 2:2", "Genesis 2:3"], References(new { searchText = "seventh day", match = "1" }));

        // Three hits at two per page give two pages. Page 2 holds only the third hit, John 1:2,
        // which shows that pageNumber counts from 1.
        var page = app.Get($"{KJV}/search", new { searchText = "beginning", pageSize = "2", pageNumber = "2" })["payload"]!;
        Assert.Equal(3, (int)page["pageInfo"]!["totalHits"]!);
        Assert.Equal(2, (int)page["pageInfo"]!["pageCount"]!);
        Assert.Equal("John 1:2", (string?)Assert.Single(page["scriptures"]!)["referenceText"]);
    }

    [Fact]
    public void CrossReferences_CountAVersesCitations_AndListTheSermonsCitingIt()
    {
        var counts = app.Get($"{KJV}/books/1/chapters/1/crossrefs/count")["payload"]!;
        // Each pair is (starting verse, number of citations) for Genesis 1. Each of its three
        // verses is cited once.
        Assert.Equal([(1, 1), (2, 1), (3, 1)], counts.Select(count => ((int)count["startingVerseNumber"]!, (int)count["count"]!)));

        var citing = app.Get($"{KJV}/books/1/chapters/1/crossrefs/3")["payload"]!;
        Assert.Equal("And God said, Let there be light: and there was light.", (string?)citing["scripture"]!["verseText"]);
        var sermon = Assert.Single(citing["crossReferences"]!);
        Assert.Equal("The Light Of The World", (string?)sermon["title"]);
        // The citing sermon lists only the block that cites the verse, block number 2.
        Assert.Equal(2, (int)Assert.Single(sermon["blocks"]!)["blockNumber"]!);
    }

    [Fact]
    public void Bookmarks_AddListDelete_AndRejectABodyThatIsNotJson()
    {
        // The DELETE below sends this same body to remove the bookmark again.
        const string bookmark = """{"BookNumber":43,"ChapterNumber":1,"VerseNumber":4,"BookName":"John","Text":"In him was life"}""";
        Assert.Equal(200, (int)app.Request("POST", $"{KJV}/bookmarks", data: bookmark)["status"]!);
        Assert.Contains("In him was life", PageTests.Values(app.Get($"{KJV}/bookmarks"), "text"));
        Assert.Equal(4, (int)Assert.Single(app.Get($"{KJV}/books/43/chapters/1/bookmarks")["payload"]!)["verseNumber"]!);

        Assert.Equal(200, (int)app.Request("DELETE", $"{KJV}/bookmarks", data: bookmark)["status"]!);
        Assert.Empty(app.Get($"{KJV}/books/43/chapters/1/bookmarks")["payload"]!);
        // A body that is not JSON is answered with status 400.
        Assert.Equal(400, (int)app.Request("POST", $"{KJV}/bookmarks", data: "not json")["status"]!);
    }

    [Fact]
    public void Highlights_UpdateFetch_AndColourZeroClears()
    {
        var path = $"{KJV}/books/43/chapters/1/highlights";
        app.Request("POST", path, data: """[{"VerseNumber":1,"ColorId":3},{"VerseNumber":2,"ColorId":5}]""");
        Assert.Equal([(1, 3), (2, 5)], Highlights(path));

        // Posting colour 0 for verse 1 removes that highlight. Verse 2 keeps colour 5 because this
        // update leaves it out.
        app.Request("POST", path, data: """[{"VerseNumber":1,"ColorId":0}]""");
        Assert.Equal([(2, 5)], Highlights(path));
    }

    private List<string?> References(object searchParams) =>
        app.Get($"{KJV}/search", searchParams)["payload"]!["scriptures"]!.Select(scripture => (string?)scripture["referenceText"]).ToList();

    private List<(int, long)> Highlights(string path) =>
        app.Get(path)["payload"]!.Select(highlight => ((int)highlight["verseNumber"]!, (long)highlight["colorId"]!)).ToList();

    private static (int, int) Nav(JToken nav) => ((int)nav["bookNumber"]!, (int)nav["chapterNumber"]!);
}
