/*
 * Routes GET, POST and DELETE requests whose path starts with languages/{code}/sermons to the
 * sermon, search, cross-reference, bookmark and highlight services, and hands other paths to the
 * base handler. Each request first matches the base pattern to get the language code. It then
 * tests the path against the specific patterns in a fixed order, and the first match picks the
 * branch. Route values come from ParseProps on the match, and query values come from the inherited
 * parse helpers. Results are wrapped in WebViewResponse with the request id and path. Lookup
 * misses and caught exceptions become not-found or invalid responses instead of propagating.
 */
using BradeNex.Service;
using BradeNex.Utilities.Enums;
using MessageHubMobile.Model;
using BradeNex.Model;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace MHM.Services;

class SermonRequestHandler : AbstractHandler
{
    /// <summary>
    /// Has no end anchor, so it matches any path that begins with languages/{code}/sermons. It
    /// gates all three request methods and GetLanguageCodeFromPath, and supplies the language code.
    /// </summary>
    private static Regex SERMON_BASE_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons", RegexOptions.Compiled);
    /// <summary>
    /// DateCode is .+ with an end anchor, so this also matches languages/en/sermons/count or
    /// languages/en/sermons/X/bookmarks (DateCode X/bookmarks). That is why the GET switch tests it
    /// after the more specific patterns.
    /// </summary>
    private static Regex SERMON_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)$", RegexOptions.Compiled);
    private static Regex SERMONS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons$", RegexOptions.Compiled);
    private static Regex SERMON_ALL_BOOKMARKS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/bookmarks$", RegexOptions.Compiled);
    private static Regex SERMON_COUNT_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/count$", RegexOptions.Compiled);
    private static Regex SERMON_BLOCKS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/blocks$", RegexOptions.Compiled);
    /// <summary>
    /// BlockNumber accepts digits only. A path such as languages/en/sermons/X/blocks/abc therefore
    /// misses here and later matches SERMON_REGEX with DateCode X/blocks/abc.
    /// </summary>
    private static Regex SERMON_BLOCK_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/blocks/(?<BlockNumber>\d+)$", RegexOptions.Compiled);
    private static Regex SERMON_BOOKMARKS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/bookmarks$", RegexOptions.Compiled);
    private static Regex SERMON_CROSS_REF_COUNT_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/crossrefs/(?<Version>.+)/count$", RegexOptions.Compiled);
    private static Regex SERMON_CROSS_REFS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/blocks/(?<BlockNumber>\d+)/crossrefs/(?<Version>.+)$", RegexOptions.Compiled);
    private static Regex SERMON_HIGHLIGHTS_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/(?<DateCode>.+)/highlights$", RegexOptions.Compiled);
    /// <summary>
    /// Has no end anchor and is tested first in the GET switch, so any path beginning with
    /// languages/{code}/sermons/search is handled as a search. Its terms are read from the query
    /// parameters, not the path.
    /// </summary>
    private static Regex SERMON_SEARCH_REGEX = new Regex(@"^languages/(?<Code>.+)/sermons/search", RegexOptions.Compiled);

    /// <summary>
    /// Only the code "1" selects the current sermon; any other value, including non-numeric text,
    /// falls back to all sermons.
    /// </summary>
    private SermonSearchFilter ParseSearchFilter(string filter)
    {
        var filterCode = int.TryParse(filter, out var parsedCode) ? parsedCode : 0;
        return filterCode == 1 ? SermonSearchFilter.CurrentSermon : SermonSearchFilter.AllSermons;
    }

    /// <summary>
    /// Works like ParseSearchFilter: only "1" selects ExactPhrase. "2", text, or null (TryParse
    /// fails, leaving 0) all select AllWords.
    /// </summary>
    private SermonSearchMatch ParseSearchMatch(string match)
    {
        var matchCode = int.TryParse(match, out var parsedCode) ? parsedCode : 0;
        return matchCode == 1 ? SermonSearchMatch.ExactPhrase : SermonSearchMatch.AllWords;
    }

    /// <summary>
    /// Static, so callers can get the language without an instance. Returns null for a non-sermon
    /// path; otherwise returns the Code group, e.g. en for languages/en/sermons/ABC.
    /// </summary>
    public static string? GetLanguageCodeFromPath(string path)
    {
        if (!SERMON_BASE_REGEX.IsMatch(path)) return null;
        var parts = ParseProps(SERMON_BASE_REGEX.Match(path));
        return (string)parts["Code"];
    }

    public override object ProcessGetRequest(
        string requestId,
        string path,
        Dictionary<string, string> searchParams
    )
    {
        if (!SERMON_BASE_REGEX.IsMatch(path)) return base.ProcessGetRequest(
            requestId,
            path,
            searchParams
        );

        var parts = ParseProps(SERMON_BASE_REGEX.Match(path));
        var langCode = (string)parts["Code"];
        // Built before the switch, so every branch gets this language-bound service, including the
        // bookmark and highlight branches that never use it.
        var sermonService = new SermonService(langCode);

        switch (path)
        {
            // Paging defaults to page 1 with 50 results and sermonId defaults to 0. filter and
            // match default to null, which the parsers turn into AllSermons and AllWords.
            case var _ when SERMON_SEARCH_REGEX.IsMatch(path):
                var searchText = parseStringParam(searchParams, "searchText", "");
                var pageNumber = parseIntParam(searchParams, "pageNumber", 1);
                var pageSize = parseIntParam(searchParams, "pageSize", 50);
                var sermonId = parseLongParam(searchParams, "sermonId", 0);
                var filter = ParseSearchFilter(parseStringParam(searchParams, "filter", null));
                var match = ParseSearchMatch(parseStringParam(searchParams, "match", null));
                var results = sermonService.Search(searchText, filter, match, sermonId, pageNumber, pageSize);
                return new WebViewResponse<SermonSearchResults>(requestId, path, results);

            // Must come before SERMON_REGEX, which would otherwise treat count as a date code.
            case var _ when SERMON_COUNT_REGEX.IsMatch(path):
                var sermonCount = sermonService.FetchSermonCount();
                return new WebViewResponse<int>(requestId, path, sermonCount);

            case var _ when SERMON_BLOCKS_REGEX.IsMatch(path):
                var dateCode = (string)ParseProps(SERMON_BLOCKS_REGEX.Match(path))["DateCode"];
                // A missing searchText stays null here, unlike the empty-string default in the
                // search branch.
                var searchParam = parseStringParam(searchParams, "searchText", null);
                var exactSearch = parseBooleanParam(searchParams, "exactSearch", false);
                var sermonModel = sermonService.FindBlocks(dateCode, searchParam, exactSearch);
                if (sermonModel == null) return new SermonNotFoundResponse(requestId, path);
                return new WebViewResponse<Sermon>(requestId, path, sermonModel);

            case var _ when SERMON_BLOCK_REGEX.IsMatch(path):
                var blockProps = ParseProps(SERMON_BLOCK_REGEX.Match(path));
                var sermonDateCode = (string)blockProps["DateCode"];
                // This is an unboxing cast, so ParseProps must return BlockNumber as a boxed int;
                // the \d+ pattern guarantees the text is numeric.
                var blockNumber = (int)blockProps["BlockNumber"];
                var sermonBlock = sermonService.FindByBlockNumber(sermonDateCode, blockNumber);
                if (sermonBlock == null) return new SermonNotFoundResponse(requestId, path);
                return new WebViewResponse<Sermon>(requestId, path, sermonBlock);

            case var _ when SERMON_CROSS_REF_COUNT_REGEX.IsMatch(path):
                var crossRefCountProps = ParseProps(SERMON_CROSS_REF_COUNT_REGEX.Match(path));
                var crossRefCountSermonDateCode = (string)crossRefCountProps["DateCode"];
                var crossRefCountVersion = (string)crossRefCountProps["Version"];
                // The sermon is looked up only for its Id. A missing date code returns
                // SermonNotFoundResponse before any cross-reference facade is built.
                var crossRefCountSermon = sermonService.FindByDateCode(crossRefCountSermonDateCode);
                if (crossRefCountSermon == null) return new SermonNotFoundResponse(requestId, path);

                // Any failure while building the facade for this version or fetching the counts
                // becomes a NotFoundResponse carrying the exception message.
                try
                {
                    var crossRefService = new CrossReferenceFacade(langCode, crossRefCountVersion);
                    var sermonCounts = crossRefService.FetchSermonCrossRefCounts(crossRefCountSermon.Id);
                    return new WebViewResponse<List<SermonCrossReferenceCount>>(
                        requestId, path, sermonCounts);
                }
                catch (Exception e)
                {
                    return new NotFoundResponse(requestId, path, e.Message);
                }
                
            case var _ when SERMON_CROSS_REFS_REGEX.IsMatch(path):
                var crossRefProps = ParseProps(SERMON_CROSS_REFS_REGEX.Match(path));
                var crossRefDateCode = (string)crossRefProps["DateCode"];
                var version = (string)crossRefProps["Version"];
                var crossRefBlockNumber = (int)crossRefProps["BlockNumber"];
                var crossRefSermon = sermonService.FindByBlockNumber(crossRefDateCode, crossRefBlockNumber);

                // A missing block gets a plain NotFoundResponse naming the block and date code,
                // not SermonNotFoundResponse.
                if (crossRefSermon == null) return new NotFoundResponse(requestId, path, $@"Block {crossRefBlockNumber} does not exist for date code {crossRefDateCode}");
                try
                {
                    var crossRefService = new CrossReferenceFacade(langCode, version);
                    // Uses the sermon Id and the BlockId of the first entry in Blocks from the
                    // block lookup. Because this is inside the try, an empty Blocks collection
                    // also ends as NotFoundResponse.
                    var crossRefs = crossRefService.FetchSermonCrossRefs(crossRefSermon.Id, crossRefSermon.Blocks[0].BlockId);
                    return new WebViewResponse<SermonCrossReferenceResults>(requestId, path, crossRefs);
                }
                catch (Exception e)
                {
                    return new NotFoundResponse(requestId, path, e.Message);
                }

            // Must come before SERMON_REGEX, which would also match this path with a DateCode
            // ending in /bookmarks.
            case var _ when SERMON_BOOKMARKS_REGEX.IsMatch(path):
                var bmProps = ParseProps(SERMON_BOOKMARKS_REGEX.Match(path));
                var dateBookmarkCode = (string)bmProps["DateCode"];

                try
                {
                    var sermonBookmarkService = new SermonBookmarkService(langCode);
                    var bookmarks = sermonBookmarkService.FetchBookmarks(dateBookmarkCode);
                    return new WebViewResponse<IEnumerable<SermonBookmark>>(
                        requestId, path, bookmarks);
                }
                catch (Exception e)
                {
                    return new NotFoundResponse(requestId, path, e.Message);
                }
                
            // Must come before SERMON_REGEX, which would read bookmarks as a date code. Calls
            // FetchBookmarks with no date code.
            case var _ when SERMON_ALL_BOOKMARKS_REGEX.IsMatch(path):
                try
                {
                    var sermonBookmarkService = new SermonBookmarkService(langCode);
                    var bookmarks = sermonBookmarkService.FetchBookmarks();
                    return new WebViewResponse<IEnumerable<SermonBookmark>>(
                        requestId, path, bookmarks);
                }
                catch (Exception e)
                {
                    return new NotFoundResponse(requestId, path, e.Message);
                }
                
            // Must come before SERMON_REGEX for the same reason as the bookmark routes.
            case var _ when SERMON_HIGHLIGHTS_REGEX.IsMatch(path):
                var hlProps = ParseProps(SERMON_HIGHLIGHTS_REGEX.Match(path));
                var dateHighlightCode = (string)hlProps["DateCode"];

                try
                {
                    var sermonHighlightService = new SermonHighlightService(langCode);
                    var highlights = sermonHighlightService.FetchHighlights(dateHighlightCode);
                    return new WebViewResponse<IEnumerable<SermonHighlight>>(
                        requestId, path, highlights);
                }
                catch (Exception e)
                {
                    return new NotFoundResponse(requestId, path, e.Message);
                }

            // Tested near the end because its open DateCode would capture the longer routes above,
            // e.g. languages/en/sermons/X/highlights.
            case var _ when SERMON_REGEX.IsMatch(path):
                var sermonProps = ParseProps(SERMON_REGEX.Match(path));
                var sermonCode = (string)sermonProps["DateCode"];
                var sermon = sermonService.FindByDateCode(sermonCode);
                if (sermon == null) return new SermonNotFoundResponse(requestId, path);
                return new WebViewResponse<Sermon>(requestId, path, sermon);

            // Cannot overlap SERMON_REGEX, which needs a segment after sermons/.
            case var _ when SERMONS_REGEX.IsMatch(path):
                var sermons = sermonService.FetchSermons();
                return new WebViewResponse<List<Sermon>>(requestId, path, sermons);
        }
        // Reached only for a sermon-prefixed path that no GET pattern matched. GET returns null
        // here, whereas POST and DELETE fall back to the base handler.
        return null;
    }

    /// <summary>
    /// Handles only the per-sermon bookmarks and highlights routes. The language code comes from
    /// the specific pattern's match, and errors from deserializing or from the services become
    /// InvalidResponse.
    /// </summary>
    public override object ProcessPostRequest(string requestId, string path, string data)
    {
        if (!SERMON_BASE_REGEX.IsMatch(path)) return base.ProcessPostRequest(
            requestId,
            path,
            data
        );

        switch (path)
        {
            case var _ when SERMON_BOOKMARKS_REGEX.IsMatch(path):
                try
                {
                    var bookmarkService = new SermonBookmarkService((string)ParseProps(
                        SERMON_BOOKMARKS_REGEX.Match(path))["Code"]);
                    var bookmark = JsonConvert.DeserializeObject<SermonBookmark>(data);
                    bookmarkService.AddBookmark(bookmark);
                    return new OkResponse(requestId, path);
                }
                catch (Exception e)
                {
                    return new InvalidResponse(requestId, path, e.Message);
                }

            case var _ when SERMON_HIGHLIGHTS_REGEX.IsMatch(path):
                try
                {
                    var hlProps = ParseProps(SERMON_HIGHLIGHTS_REGEX.Match(path));
                    var langCode = (string)hlProps["Code"];
                    var dateHighlightCode = (string)hlProps["DateCode"];
                    var highlightService = new SermonHighlightService(langCode);
                    // The body must be a JSON array of highlights; malformed JSON throws and is
                    // reported through InvalidResponse.
                    var highlights = JsonConvert.DeserializeObject<List<SermonHighlight>>(data);
                    highlightService.UpdateHighlights(dateHighlightCode, highlights);
                    return new OkResponse(requestId, path);
                }
                catch (Exception e)
                {
                    return new InvalidResponse(requestId, path, e.Message);
                }
        }
        // Sermon-prefixed paths with no POST route still go to the base handler.
        return base.ProcessPostRequest(requestId, path, data);
    }

    /// <summary>
    /// Only the per-sermon bookmarks route deletes anything; the bookmark to remove is taken from
    /// the JSON body.
    /// </summary>
    public override object ProcessDeleteRequest(string requestId, string path, string data)
    {
        if (!SERMON_BASE_REGEX.IsMatch(path)) return base.ProcessDeleteRequest(
            requestId,
            path,
            data
        );
        // Prepare for operation
        var parts = ParseProps(SERMON_BASE_REGEX.Match(path));
        var langCode = (string)parts["Code"];
        // Created before the switch, so it is built even for sermon paths that fall through to the
        // base handler.
        var sermonBookmarkService = new SermonBookmarkService(langCode);

        switch (path)
        {
            case var _ when SERMON_BOOKMARKS_REGEX.IsMatch(path):
                try
                {
                    var bookmark = JsonConvert.DeserializeObject<SermonBookmark>(data);
                    sermonBookmarkService.DeleteBookmark(bookmark);
                    return new OkResponse(requestId, path);
                }
                catch (Exception e)
                {
                    return new InvalidResponse(requestId, path, e.Message);
                }
        }
        return base.ProcessDeleteRequest(requestId, path, data);
    }
}
