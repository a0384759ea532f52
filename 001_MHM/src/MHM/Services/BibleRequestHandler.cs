/*
 * Handles the Bible routes that sit under languages/{Code}/bibles/{Version}/. For GET, the prefix
 * regex first pulls out the language and version codes and a BibleService is obtained for them.
 * The more specific regexes are then tried in a fixed order, and the first match wins. Each route
 * reads its numbers through ParseProps and wraps the service result in a WebViewResponse or
 * NotFoundResponse. POST adds a bookmark or replaces a chapter's highlights, and DELETE removes a
 * bookmark; in both, the body is JSON read with Newtonsoft. Paths outside the prefix, and prefixed
 * paths that match no route, go to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MessageHubMobile.Model;
using BradeNex.Service;
using BradeNex.Model;
using BradeNex.Utilities.Enums;
using BradeNex.Utilities;
using Newtonsoft.Json;

namespace MHM.Services
{
    internal class BibleRequestHandler : AbstractHandler
    {
        // languages/(?<Code>\w+)/bibles/(?<Version>.+?)
        private static Regex BIBLE_BASE_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/", RegexOptions.Compiled);
        private static Regex BIBLE_BOOKS_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books$", RegexOptions.Compiled);
        private static Regex BIBLE_CHAPTER_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)$", RegexOptions.Compiled);
        private static Regex BIBLE_ALL_BOOKMARKS_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/bookmarks$", RegexOptions.Compiled);
        private static Regex BIBLE_BOOKMARKS_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/bookmarks$", RegexOptions.Compiled);

        private static Regex BIBLE_CHAPTER_COUNT_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/count$", RegexOptions.Compiled);
        private static Regex BIBLE_VERSE_COUNT_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/verses/count$", RegexOptions.Compiled);
        // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/verses/(?<StartingVerseNumber>\d+)
        private static Regex BIBLE_VERSE_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/verses/(?<StartingVerseNumber>\d+)$", RegexOptions.Compiled);

        private static Regex BIBLE_CROSS_REF_COUNT_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/crossrefs/count$", RegexOptions.Compiled);
        private static Regex BIBLE_CROSS_REFS_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/crossrefs/(?<StartingVerseNumber>\d+)$", RegexOptions.Compiled);
        // languages/(?<Code>lang code)/bibles/(?<Version>trans code)/books/(?<BookNumber>Book Number)/chapters/(?<ChapterNumber>Chapter Number)/highlights
        private static Regex BIBLE_HIGHLIGHTS_REGEX = new Regex(@"^languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/highlights$", RegexOptions.Compiled);
        // languages/(?<Code>lang code)/bibles/(?<Version>trans code)/search
        private static Regex BIBLE_SEARCH_REGEX = new Regex(@"^languages/(?<Code>.+)/bibles/(?<Version>.+?)/search", RegexOptions.Compiled);

        /// <summary>
        /// Maps the "filter" query value to a testament scope: 1 gives NewTestament, 2 gives
        /// OldTestament, and anything else (missing, non-numeric or other numbers) gives Bible.
        /// </summary>
        private BibleSearchFilter ParseSearchFilter(string filter)
        {
            int intFilter = Int32.TryParse(filter, out var parsedFilter) ? parsedFilter : 0;
            if (intFilter == 1) { return BibleSearchFilter.NewTestament; }
            if (intFilter == 2) { return BibleSearchFilter.OldTestament; }
            return BibleSearchFilter.Bible;
        }

        /// <summary>
        /// Maps the "match" query value: only 1 selects ExactPhrase; anything else, including a
        /// missing value, falls back to AllWords.
        /// </summary>
        private BibleSearchMatch ParseSearchMatch(string match)
        {
            int intMatch = Int32.TryParse(match, out var parsedMatch) ? parsedMatch : 0;
            if (intMatch == 1) { return BibleSearchMatch.ExactPhrase; }
            return BibleSearchMatch.AllWords;
        }

        /// <summary>
        /// Returns null when the prefix does not match. Otherwise it returns the Code group, for
        /// example "fr" for "languages/fr/bibles/lsg/books".
        /// </summary>
        public static String GetLanguageCodeFromPath(String path)
        {
            if (!BIBLE_BASE_REGEX.IsMatch(path)) return null;

            var props = ParseProps(BIBLE_BASE_REGEX.Match(path));
            return (String)props["Code"];
        }

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            // The codes come from the prefix regex once and are shared by every route below. The
            // route regexes are used only for the numeric groups.
            if (BIBLE_BASE_REGEX.IsMatch(path))
            {
                var props = ParseProps(BIBLE_BASE_REGEX.Match(path));
                var langCode = (string)props["Code"];
                var transCode = (string)props["Version"];

                // create the bibleService that matches what we want
                BibleService service = BibleFacade.GetBibleService(langCode, transCode);

                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/search
                if (BIBLE_SEARCH_REGEX.IsMatch(path))
                {
                    string searchText = parseStringParam(searchParams, "searchText", "");
                    // Paging defaults to page 1 with 50 results. A missing or non-numeric filter
                    // or match reaches the parsers as null and ends up as Bible and AllWords.
                    int pageNumber = parseIntParam(searchParams, "pageNumber", 1);
                    int pageSize = parseIntParam(searchParams, "pageSize", 50);
                    BibleSearchFilter filter = ParseSearchFilter(parseStringParam(searchParams, "filter", null));
                    BibleSearchMatch match = ParseSearchMatch(parseStringParam(searchParams, "match", null));
                    var results = service.Search(searchText, filter, match, pageNumber, pageSize, 0, 0);
                    return new WebViewResponse<BibleSearchResults>(requestId, path, results);
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books
                if (BIBLE_BOOKS_REGEX.IsMatch(path))
                {
                    return new WebViewResponse<IEnumerable<BibleBook>>(requestId, path, service.FetchBooks());
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)
                if (BIBLE_CHAPTER_REGEX.IsMatch(path))
                {
                    // props is rebuilt from the chapter regex to obtain the numeric groups. The
                    // (int) casts depend on ParseProps storing digits as int. A number too large
                    // for Int32, such as books/99999999999, stays a string, so the cast throws
                    // InvalidCastException, and no try here catches it.
                    props = ParseProps(BIBLE_CHAPTER_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];
                    int chapterNum = (int)props["ChapterNumber"];
                    // Both parameters are optional: with no searchText the value passed is null,
                    // and exactSearch defaults to false.
                    var searchText = parseStringParam(searchParams, "searchText", null);
                    var exactSearch = parseBooleanParam(searchParams, "exactSearch", false);
                    var foundBook = service.FetchVerses(bookNum, chapterNum, searchText, exactSearch);
                    // FetchVerses returning null becomes a not-found reply rather than an empty
                    // book.
                    if (foundBook is null)
                    {
                        return new NotFoundResponse(requestId, path, "BibleBook not found");
                    }
                    return new WebViewResponse<BibleBook>(requestId, path, foundBook);
                }
                // number of chapters in a book
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/count
                if (BIBLE_CHAPTER_COUNT_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_CHAPTER_COUNT_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];

                    // The count comes back as an object; null means the book was not found.
                    var chapterCount = service.FetchChapterCount(bookNum);
                    if (chapterCount is null)
                    {
                        return new NotFoundResponse(requestId, path, "BibleChapterCount not found");
                    }
                    return new WebViewResponse<BibleChapterCount>(requestId, path, chapterCount);
                }
                // number of verses in a chapter
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/verses/count
                if (BIBLE_VERSE_COUNT_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_VERSE_COUNT_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];
                    int chapterNum = (int)props["ChapterNumber"];
                    var verseCount = service.FetchVerseCount(bookNum, chapterNum);
                    if (verseCount is null)
                    {
                        return new NotFoundResponse(requestId, path, "BibleVerseCount not found");
                    }
                    return new WebViewResponse<BibleVerseCount>(requestId, path, verseCount);
                }
                // specific verse
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/verses/(?<StartingVerseNumber>\d+)
                if (BIBLE_VERSE_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_VERSE_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];
                    int chapterNum = (int)props["ChapterNumber"];
                    int startingVerseNum = (int)props["StartingVerseNumber"];
                    // Despite the single-verse path, the result is a BibleBook, and a null result
                    // reports "BibleBook not found".
                    var foundBook = service.FetchVerse(bookNum, chapterNum, startingVerseNum);
                    if (foundBook is null)
                    {
                        return new NotFoundResponse(requestId, path, "BibleBook not found");
                    }
                    return new WebViewResponse<BibleBook>(requestId, path, foundBook);
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/crossrefs/count
                if (BIBLE_CROSS_REF_COUNT_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_CROSS_REF_COUNT_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];
                    int chapterNum = (int)props["ChapterNumber"];
                    // Unlike the routes above, the cross-reference, bookmark and highlight routes
                    // catch any exception and report its message as a NotFoundResponse. Each of
                    // them builds a new facade or service per request from the prefix codes.
                    try
                    {
                        var crossrefs = new CrossReferenceFacade(langCode, transCode).FetchBibleCrossRefCounts(bookNum, chapterNum);
                        return new WebViewResponse<IEnumerable<BibleCrossReferenceCount>>(requestId, path, crossrefs);
                    }
                    catch (Exception e)
                    {
                        return new NotFoundResponse(requestId, path, e.Message);
                    }
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/crossrefs/(?<StartingVerseNumber>\d+)
                if (BIBLE_CROSS_REFS_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_CROSS_REFS_REGEX.Match(path));
                    int bookNum = (int)props["BookNumber"];
                    int chapterNum = (int)props["ChapterNumber"];
                    int startingVerseNum = (int)props["StartingVerseNumber"];
                    // Paging defaults match the search route: page 1, size 50.
                    int pageNumber = parseIntParam(searchParams, "pageNumber", 1);
                    int pageSize = parseIntParam(searchParams, "pageSize", 50);
                    try
                    {
                        var results = new CrossReferenceFacade(langCode, transCode).FetchBibleCrossRefs(bookNum, chapterNum, startingVerseNum, pageNumber, pageSize);
                        return new WebViewResponse<BibleCrossReferenceResults>(requestId, path, results);
                    }
                    catch (Exception e)
                    {
                        return new NotFoundResponse(requestId, path, e.Message);
                    }
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>\d+)/chapters/(?<ChapterNumber>\d+)/bookmarks
                if (BIBLE_BOOKMARKS_REGEX.IsMatch(path))
                {
                    // The chapter-level bookmarks route needs book and chapter numbers. The
                    // collection route below takes only the prefix codes and calls the overload
                    // without arguments.
                    props = ParseProps(BIBLE_BOOKMARKS_REGEX.Match(path));
                    int bookNumber = (int)props["BookNumber"];
                    int chapterNumber = (int)props["ChapterNumber"];

                    try
                    {
                        var bookmarks = new BibleBookmarkService(langCode, transCode).FetchBookmarks(bookNumber, chapterNumber);
                        return new WebViewResponse<IEnumerable<BibleBookmark>>(requestId, path, bookmarks);
                    }
                    catch (Exception e)
                    {
                        return new NotFoundResponse(requestId, path, e.Message);
                    }
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/bookmarks
                if (BIBLE_ALL_BOOKMARKS_REGEX.IsMatch(path))
                {
                    try
                    {
                        var bookmarks = new BibleBookmarkService(langCode, transCode).FetchBookmarks();
                        return new WebViewResponse<IEnumerable<BibleBookmark>>(requestId, path, bookmarks);
                    }
                    catch (Exception e)
                    {
                        return new NotFoundResponse(requestId, path, e.Message);
                    }
                }
                // languages/(?<Code>lang code)/bibles/(?<Version>trans code)/books/(?<BookNumber>Book Number)/chapters/(?<ChapterNumber>Chapter Number)/highlights
                if (BIBLE_HIGHLIGHTS_REGEX.IsMatch(path))
                {
                    props = ParseProps(BIBLE_HIGHLIGHTS_REGEX.Match(path));
                    int bookNumber = (int)props["BookNumber"];
                    int chapterNumber = (int)props["ChapterNumber"];

                    try
                    {
                        var highlights = new BibleHighlightService(langCode, transCode).FetchHighlights(bookNumber, chapterNumber);
                        return new WebViewResponse<IEnumerable<BibleHighlight>>(requestId, path, highlights);
                    }
                    catch (Exception e)
                    {
                        return new NotFoundResponse(requestId, path, e.Message);
                    }
                }
            }
            // Reached both by paths without the prefix and by prefixed paths that matched no
            // route.
            return base.ProcessGetRequest(requestId, path, searchParams);
        }

        public override object ProcessPostRequest(String requestId, String path, String data)
        {
            // POST supports just two routes under the prefix: adding a bookmark and replacing a
            // chapter's highlights.
            if (BIBLE_BASE_REGEX.IsMatch(path))
            {
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/bookmarks
                if (BIBLE_ALL_BOOKMARKS_REGEX.IsMatch(path))
                {
                    try
                    {
                        // The codes come from the prefix regex, since the bookmarks regex adds no
                        // other groups.
                        var props = ParseProps(BIBLE_BASE_REGEX.Match(path));
                        string code = (string)props["Code"];
                        string version = (string)props["Version"];
                        var bookmarkService = new BibleBookmarkService(code, version);
                        BibleBookmark bookmark = JsonConvert.DeserializeObject<BibleBookmark>(data);
                        bookmarkService.AddBookmark(bookmark);
                        return new OkResponse(requestId, path);
                    }
                    catch (Exception e)
                    {
                        // Any failure, including JSON that DeserializeObject rejects, is reported
                        // as an InvalidResponse carrying the exception message.
                        return new InvalidResponse(requestId, path, e.Message);
                    }
                }
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/books/(?<BookNumber>Book Number)/chapters/(?<ChapterNumber>Chapter Number)/highlights
                if (BIBLE_HIGHLIGHTS_REGEX.IsMatch(path))
                {
                    try
                    {
                        var props = ParseProps(BIBLE_HIGHLIGHTS_REGEX.Match(path));
                        string code = (string)props["Code"];
                        string version = (string)props["Version"];
                        var bookNum = (int)props["BookNumber"];
                        var chapterNum = (int)props["ChapterNumber"];
                        var highlightService = new BibleHighlightService(code, version);
                        // The body must be a JSON array of highlights; it is handed over whole for
                        // the book and chapter taken from the path.
                        var highlights = JsonConvert.DeserializeObject<List<BibleHighlight>>(data);
                        highlightService.UpdateHighlights(bookNum, chapterNum, highlights);
                        return new OkResponse(requestId, path);
                    }
                    catch (Exception e)
                    {
                        return new InvalidResponse(requestId, path, e.Message);
                    }
                }
            }
            return base.ProcessPostRequest(requestId, path, data);
        }

        public override object ProcessDeleteRequest(String requestId, String path, String data)
        {
            if (BIBLE_BASE_REGEX.IsMatch(path))
            {
                var props = ParseProps(BIBLE_BASE_REGEX.Match(path));
                string code = (string)props["Code"];
                string version = (string)props["Version"];
                // The bookmark service is built for every prefixed path, before the route check,
                // even when the request then falls through.
                var bookmarkService = new BibleBookmarkService(code, version);
                // languages/(?<Code>\w+)/bibles/(?<Version>.+?)/bookmarks
                if (BIBLE_ALL_BOOKMARKS_REGEX.IsMatch(path))
                {
                    try
                    {
                        BibleBookmark bookmark = JsonConvert.DeserializeObject<BibleBookmark>(data);
                        bookmarkService.DeleteBookmark(bookmark);
                        return new OkResponse(requestId, path);
                    }
                    catch (Exception e)
                    {
                        return new InvalidResponse(requestId, path, e.Message);
                    }
                }
            }
            return base.ProcessDeleteRequest(requestId, path, data);
        }
    }
}
