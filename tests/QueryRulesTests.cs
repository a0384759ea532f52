/*
 * Checks the query rewriting helpers in QueryHelper and CrossReferenceHelper on fixed inputs. It
 * then runs field searches on the installed English sermons and the KJV Bible. Finally it counts
 * the process's mapped index files to show that repeated lookups and searches leave no extra index
 * open. The last two tests install English through the shared fixture first.
 */
using BradeNex.Model.Entity;
using BradeNex.Service;
using BradeNex.Utilities;
using BradeNex.Utilities.Enums;
using Lucene.Net.Search;

namespace MHM.Tests;

[Collection("App")]
public class QueryRulesTests(AppFixture app)
{
    [Fact]
    public void FieldPrefixes_SurviveTheEscape_AndCodeLosesItsDashes()
    {
        // The helpers run innermost first: the date code loses its dashes, user field names become
        // index field names, and then punctuation is escaped. The colons after those field names
        // come out unescaped, while ?, [ and ] each gain a backslash.
        var sermonQuery = QueryHelper.EscapePunctuation(QueryHelper.RenameSermonFieldNames(
            QueryHelper.RemoveDashInDateCode("code:1960-09-04 title:light text:why? location:[x]")));
        Assert.Equal(@"SearchDate:19600904 Title:light BlockText:why\? Location:\[x\]", sermonQuery);
        Assert.Equal("BookName:john", QueryHelper.EscapePunctuation(QueryHelper.RenameBibleFieldNames("book:john")));
    }

    [Fact]
    public void CreateVerseQuery_JoinsRunsOfVerseIdsIntoRanges()
    {
        // Each clause is a numeric range. 5, 6 and 7 follow one another, so they form one range
        // from 5 to 7, and 10 stands alone as 10 to 10.
        var ranges = QueryHelper.CreateVerseQuery([5, 6, 7, 10]).Clauses
            .Select(clause => (NumericRangeQuery<int>)clause.Query).Select(range => (range.Min, range.Max));
        Assert.Equal([(5, 7), (10, 10)], ranges);
    }

    [Fact]
    public void ScriptureReference_JoinsAdjacentVerses()
    {
        static ScriptureEntity Verses(int first, int last) => new() { StartingVerseNumber = first, EndingVerseNumber = last };
        // Verses come in out of order and come out sorted, so 2 then 1 gives "1,2". In the John
        // case, 3, 4-5 and 6 touch end to end and merge into 3-6, while 9 follows a gap and stays
        // apart.
        Assert.Equal("Genesis 1:1,2", CrossReferenceHelper.BuildScriptureReference("Genesis", 1, [Verses(2, 2), Verses(1, 1)]));
        Assert.Equal("John 3:3-6,9", CrossReferenceHelper.BuildScriptureReference("John", 3, [Verses(3, 3), Verses(4, 5), Verses(6, 6), Verses(9, 9)]));
    }

    [Fact]
    public void FieldSearch_FindsItsHit_InSermonsAndInABible()
    {
        app.EnsureInstalled("en");
        var sermons = new SermonService("en");
        Assert.All(sermons.Search("title:seventh", SermonSearchFilter.AllSermons, SermonSearchMatch.AllWords).Quotes, quote => Assert.Equal(1002, quote.SermonId));
        // The prefix here is "Code:" with a capital letter, and the search still counts three hits
        // for that date.
        Assert.Equal(3, sermons.Search("Code:1961-03-12", SermonSearchFilter.AllSermons, SermonSearchMatch.AllWords).PageInfo.TotalHits);

        // The book:john prefix limits the search to John, where "light" is expected in exactly one
        // verse, 1:4.
        var scripture = Assert.Single(BibleFacade.GetBibleService("en", "KJV")!.Search("book:john light", BibleSearchFilter.Bible, BibleSearchMatch.AllWords).Scriptures);
        Assert.Equal("John 1:4", scripture.ReferenceText);
    }

    [Fact]
    public void LookupsAndSearches_ReleaseTheIndexesTheyOpen()
    {
        app.EnsureInstalled("en");
        var sermons = new SermonService("en");
        var bible = BibleFacade.GetBibleService("en", "KJV")!;
        void LookUpAndSearch()
        {
            LanguageService.Instance.FindByCode("en");
            LanguageService.Instance.FetchAllLanguages();
            sermons.FetchSermonCount();
            sermons.Search("light", SermonSearchFilter.AllSermons, SermonSearchMatch.AllWords);
            bible.Search("light", BibleSearchFilter.Bible, BibleSearchMatch.AllWords);
        }
        // Reads the Linux process map, so the test needs /proc. Each line naming an /indexes/ path
        // is one mapped region of an index file.
        static int MappedIndexFiles() => File.ReadAllLines("/proc/self/maps").Count(line => line.Contains("/indexes/"));

        // The first round sets the baseline for whatever stays open across calls. Ten more rounds
        // must not add to it, which shows each call releases what it opens.
        LookUpAndSearch();
        var mapped = MappedIndexFiles();
        for (var i = 0; i < 10; i++) LookUpAndSearch();
        Assert.Equal(mapped, MappedIndexFiles());
    }
}
