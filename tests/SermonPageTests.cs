/*
 * Calls the English sermon routes through app.Get and app.Request and checks their JSON replies.
 * Covers the sermon list and count, one sermon's blocks with and without search marks, search over
 * all sermons or one, cross reference counts and verses, and bookmarks and highlights posted and
 * deleted by the page. The constructor installs English before each test, since xUnit builds a new
 * instance for every test while the "App" collection keeps one fixture.
 */
namespace MHM.Tests;

[Collection("App")]
public class SermonPageTests
{
    private const string SERMONS = "languages/en/sermons";
    private const string LIGHT_OF_THE_WORLD = "languages/en/sermons/1960-09-04";
    private readonly AppFixture app;

    public SermonPageTests(AppFixture app)
    {
        this.app = app;
        app.EnsureInstalled("en");
    }

    [Fact]
    public void Sermons_ListCountAndFindByDateCode()
    {
        // Sermons come back in date code order, and an unknown date code gives 404.
        Assert.Equal(["1960-09-04", "1961-03-12", "1963-07-21"], PageTests.Values(app.Get(SERMONS), "dateCode"));
        Assert.Equal(3, (int)app.Get($"{SERMONS}/count")["payload"]!);
        Assert.Equal("The Seventh Day", (string?)app.Get($"{SERMONS}/1961-03-12")["payload"]!["title"]);
        Assert.Equal(404, (int)app.Get($"{SERMONS}/1999-01-01")["status"]!);
    }

    [Fact]
    public void Blocks_WithASearchHighlight_AndOneBlock()
    {
        Assert.Equal(4, app.Get($"{LIGHT_OF_THE_WORLD}/blocks")["payload"]!["blocks"]!.Count());

        var marked = app.Get($"{LIGHT_OF_THE_WORLD}/blocks", new { searchText = "light" })["payload"]!["blocks"]!;
        Assert.Contains("Let there be \u0002light\u0003", (string?)marked[1]!["blockText"], StringComparison.Ordinal);
        Assert.Equal("Let us bow our heads for a word of prayer.", (string?)marked[3]!["blockText"]);

        // Asking for block 2 returns a list holding exactly one block, checked by its block id.
        var block = Assert.Single(app.Get($"{LIGHT_OF_THE_WORLD}/blocks/2")["payload"]!["blocks"]!);
        Assert.Equal(1001002, (long)block["blockId"]!);
    }

    [Fact]
    public void Search_AllSermons_TheCurrentSermon_AndDefaultsForWhatIsLeftOut()
    {
        // Filter "0" searches all sermons, so quotes come from each of 1001, 1002 and 1003.
        var all = app.Get($"{SERMONS}/search", new { searchText = "God", filter = "0", match = "0" })["payload"]!;
        Assert.Equal([1001, 1002, 1003], all["quotes"]!.Select(quote => (long)quote["sermonId"]!).Distinct().Order());

        // Filter "1" with a sermonId keeps the search inside sermon 1002, which holds two hits.
        var current = app.Get($"{SERMONS}/search", new { searchText = "God", filter = "1", sermonId = "1002" })["payload"]!;
        Assert.Equal(2, (int)current["pageInfo"]!["totalHits"]!);
        Assert.All(current["quotes"]!, quote => Assert.Equal(1002, (long)quote["sermonId"]!));

        // Leaving out filter and match must give the same total as "0" for both, so these are the
        // defaults.
        var defaults = app.Get($"{SERMONS}/search", new { searchText = "God" })["payload"]!;
        Assert.Equal((int)all["pageInfo"]!["totalHits"]!, (int)defaults["pageInfo"]!["totalHits"]!);
    }

    [Fact]
    public void CrossReferences_CountEachBlocksCitations_AndListABlocksVerses()
    {
        var counts = app.Get($"{LIGHT_OF_THE_WORLD}/crossrefs/KJV/count")["payload"]!;
        // Counts come as one (blockNum, count) pair per block that cites Scripture: blocks 1 to 3,
        // one citation each.
        Assert.Equal([(1, 1), (2, 1), (3, 1)], counts.Select(count => ((int)count["blockNum"]!, (int)count["count"]!)));

        var cited = app.Get($"{LIGHT_OF_THE_WORLD}/blocks/2/crossrefs/KJV")["payload"]!;
        var chapter = Assert.Single(Assert.Single(cited["crossReferences"]!)["chapters"]!);
        // Verses 2 and 3 of Genesis 1 share one reference text, while both verses are still
        // listed.
        Assert.Equal("Genesis 1:2,3", (string?)chapter["referenceText"]);
        Assert.Equal(2, chapter["verses"]!.Count());
    }

    [Fact]
    public void Bookmarks_AddListDelete_AndRejectABodyThatIsNotJson()
    {
        const string bookmark = """{"DateCode":"1960-09-04","Title":"The Light Of The World","BlockNumber":2,"SegmentId":17,"Text":"Let there be light"}""";
        // The same bookmark JSON is later sent to DELETE, so a bookmark is matched again by the
        // fields in its body.
        Assert.Equal(200, (int)app.Request("POST", $"{LIGHT_OF_THE_WORLD}/bookmarks", data: bookmark)["status"]!);
        Assert.Contains("Let there be light", PageTests.Values(app.Get($"{SERMONS}/bookmarks"), "text"));
        // The sermon's own list holds exactly this bookmark, read back with segment id 17.
        Assert.Equal(17, (long)Assert.Single(app.Get($"{LIGHT_OF_THE_WORLD}/bookmarks")["payload"]!)["segmentId"]!);

        Assert.Equal(200, (int)app.Request("DELETE", $"{LIGHT_OF_THE_WORLD}/bookmarks", data: bookmark)["status"]!);
        Assert.Empty(app.Get($"{LIGHT_OF_THE_WORLD}/bookmarks")["payload"]!);
        // A body that does not parse as JSON is answered with status 400.
        Assert.Equal(400, (int)app.Request("POST", $"{LIGHT_OF_THE_WORLD}/bookmarks", data: "not json")["status"]!);
    }

    [Fact]
    public void Highlights_UpdateFetch_AndColourZeroClears()
    {
        var path = $"{LIGHT_OF_THE_WORLD}/highlights";
        app.Request("POST", path, data: """[{"BlockNumber":2,"Segments":[{"SegmentId":5,"ColorId":1},{"SegmentId":6,"ColorId":2}]}]""");
        Assert.Equal([(5, 1), (6, 2)], Segments(path));

        // Colour 0 clears segment 5, while segment 6, left out of this update, keeps colour 2, so
        // an update changes only the segments it names.
        app.Request("POST", path, data: """[{"BlockNumber":2,"Segments":[{"SegmentId":5,"ColorId":0}]}]""");
        Assert.Equal([(6, 2)], Segments(path));
    }

    /// <summary>
    /// Expects exactly one highlighted block at the path and returns its (segmentId, colorId) pairs
    /// in reply order.
    /// </summary>
    private List<(long, long)> Segments(string path) =>
        Assert.Single(app.Get(path)["payload"]!)["segments"]!.Select(segment => ((long)segment["segmentId"]!, (long)segment["colorId"]!)).ToList();
}
