/*
 * Serves verse text, book and chapter listings, and full-text search from a Lucene index that
 * holds one Bible version at one revision. SaveIndex fills the index folder from a zip archive.
 * The fetch methods build numeric-range queries on the book, chapter and verse fields, pass them
 * to FetchListInternal or FindOneInternal, and convert the stored ScriptureEntity records into the
 * public model. Search parses the user's text, adds book and chapter filters, reads one sorted
 * page and marks matched words with TextHighlighter. FetchVerses combines a chapter read with
 * chapter navigation and, when search text is given, reruns Search to copy highlighted text onto
 * the verses.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using BradeNex.Utilities;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Analyzing;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Lucene.Net.Util;
using BradeNex.Utilities.Enums;
using BradeNex.Utilities.Lucene;
using System.IO;
using System.IO.Compression;


namespace BradeNex.Service
{
    public class BibleService : BaseService
    {
        public BibleService(String bibleVersion, long revision)
        {
            BibleVersion = bibleVersion;
            Revision = revision;
        }

        public String BibleVersion { get; set; }

        public long Revision { get; set; }

        internal bool SaveIndex(string zipFilePath)
        {
            // The destination folder is looked up by GetInfobaseName, so each version and revision
            // pair unpacks into its own location.
            string infobasePath = PlatformService.GetInfobaseFolder(GetInfobaseName()).FullName;
            try
            {
                using (FileStream stream = File.OpenRead(zipFilePath))
                {
                    // overwriteFiles: true lets a repeated extraction replace files already
                    // present instead of failing.
                    ZipFile.ExtractToDirectory(stream, infobasePath, overwriteFiles: true);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing or unreadable archive, is logged and reported
                // as false rather than thrown.
                logger.Error($"Error saving Bible index ({BibleVersion}): {ex}, SourcePath ={zipFilePath}, DestPath={infobasePath}", ex);
            }

            return false;
        }

        /// <summary>
        /// Upper bound on a search page; larger requests are cut down to this size.
        /// </summary>
        private const int MAX_PAGE_SIZE = 1000;

        public BibleSearchResults Search(string searchText, BibleSearchFilter filterMode, BibleSearchMatch matchMode, int pageNumber = 1,
            int pageSize = 100, int bookNumber = 0, int chapterNumber = 0)
        {
            // Example: a request for 5000 per page becomes 1000, while a request for 20 stays 20.
            pageSize = Math.Min(pageSize, MAX_PAGE_SIZE);


            // Create a query that is AND'ing words, optionally filtering by Old/New Testaments
            // and optionally exact phrase.

            // Create the query using a LUCENE analyzer.
            using Analyzer analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48, (CharArraySet)null);
            // With a null stop-word set, common words stay searchable in both word and phrase
            // queries. VerseText is the default field, so bare words search the verse text.
            // DefaultOperator AND makes every word required. The analyzer stays alive until the
            // method returns because the highlighter below reuses it.
            AnalyzingQueryParser parser = new AnalyzingQueryParser(LuceneVersion.LUCENE_48, ScriptureAttribute.VerseText.ToString(), analyzer)
            {
                DefaultOperator = Operator.AND,
                AnalyzeRangeTerms = true
            };

            searchText = QueryHelper.ReplaceNonStandardPunctuation(searchText);
            searchText = QueryHelper.RenameBibleFieldNames(searchText);
            searchText = QueryHelper.EscapePunctuation(searchText);


            // For exact phrase search just surround phrase with quotes.
            if (matchMode == BibleSearchMatch.ExactPhrase)
            {
                // Quoting turns the whole input into one phrase query, so the words must appear
                // next to each other and in order.
                searchText = "\"" + searchText + "\"";
            }

            Query query;
            try
            {
                query = parser.Parse(searchText);
            }
            catch (Lucene.Net.QueryParsers.Classic.ParseException)
            {
                // Text the parser cannot read yields an empty result rather than an exception.
                return new BibleSearchResults();
            }

            NumericRangeQuery<int>? bookFilter = null;
            // A specific book takes precedence over the testament filter; filterMode only applies
            // when bookNumber is 0 or less.
            if (bookNumber > 0)
            {
                bookFilter = NumericRangeQuery.NewInt32Range(ScriptureAttribute.BookNumber.ToString(), bookNumber, bookNumber, true, true);
            }
            else if (filterMode == BibleSearchFilter.OldTestament)
            {
                // Books 1 to 39 inclusive form the Old Testament range and 40 to 66 the New; any
                // other filterMode leaves the book unfiltered.
                bookFilter = NumericRangeQuery.NewInt32Range(ScriptureAttribute.BookNumber.ToString(), 1, 39, true, true);
            }
            else if (filterMode == BibleSearchFilter.NewTestament)
            {
                bookFilter = NumericRangeQuery.NewInt32Range(ScriptureAttribute.BookNumber.ToString(), 40, 66, true, true);
            }

            NumericRangeQuery<int>? chapterFilter = null;
            // The chapter filter is independent of the book filter, so a chapterNumber without a
            // bookNumber matches that chapter number in every book within the range.
            if (chapterNumber > 0)
            {
                chapterFilter = NumericRangeQuery.NewInt32Range(ScriptureAttribute.ChapterNumber.ToString(), chapterNumber, chapterNumber, true, true);
            }

            if (bookFilter != null || chapterFilter != null)
            {
                // The parsed query and each filter are all MUST clauses, so a hit must satisfy the
                // text and every range.
                var booleanQuery = new BooleanQuery();
                booleanQuery.Add(query, Occur.MUST);
                if (bookFilter != null)
                {
                    booleanQuery.Add(bookFilter, Occur.MUST);
                }
                if (chapterFilter != null)
                {
                    booleanQuery.Add(chapterFilter, Occur.MUST);
                }
                query = booleanQuery;
            }

            using IndexReader indexReader = GetIndexReader();
            // A missing index gives an empty result, as a parse failure does.
            if (indexReader == null)
            {
                return new BibleSearchResults();
            }

            MHIndexSearcher searcher = new MHIndexSearcher(indexReader);

            // Hits are ordered by book, then chapter, then starting verse, not by relevance.
            Sort sort = new Sort(
                new SortField(ScriptureAttribute.BookNumber.ToString(), SortFieldType.INT32),
                new SortField(ScriptureAttribute.ChapterNumber.ToString(), SortFieldType.INT32),
                new SortField(ScriptureAttribute.StartingVerseNumber.ToString(), SortFieldType.INT32));
            // The searcher receives pageNumber and pageSize, and TotalHits feeds the page count.
            // Example: 250 hits at 100 per page give PageCount 3 (2.5 rounded up), and zero hits
            // give 0.
            TopDocs docs = searcher.Search(query, pageNumber, pageSize, sort);

            var highlighter = new TextHighlighter(analyzer, query, ScriptureAttribute.VerseText.ToString());

            List<ScriptureEntity> scriptures = new List<ScriptureEntity>();

            // Convert to external scriptures.
            foreach (ScoreDoc scoreDoc in docs.ScoreDocs)
            {
                ScriptureEntity scripture = new ScriptureEntity();
                // Stored fields are loaded by document id from the reader, so this must run before
                // indexReader is disposed at the end of the method.
                scripture.SetDocument(indexReader.Document(scoreDoc.Doc));
                // The reference is built from the stored name and number fields before the verse
                // text is replaced by its highlighted form.
                scripture.ReferenceText = BuildReference(scripture);

                scripture.VerseText = highlighter.GetHighlightedText(scripture.VerseText);
                scriptures.Add(scripture);
            }

            // Build external result.
            return new BibleSearchResults
            {
                PageInfo = new PageInfo
                {
                    TotalHits = docs.TotalHits,
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    PageCount = (int)decimal.Ceiling((decimal)(1f*docs.TotalHits/pageSize))
                },
                Scriptures = scriptures.ConvertAll(ScriptureEntityConverter.ToScripture)
            };
        }

        /// <summary>
        /// Requiring chapter 1 starting at verse 1 selects one document per book, sorted by book
        /// number, and each document is converted into that book's entry.
        /// </summary>
        public IEnumerable<BibleBook> FetchBooks()
        {
            BooleanQuery query = new BooleanQuery
            {
                { NumericRangeQuery.NewInt32Range("ChapterNumber", 1, 1, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("StartingVerseNumber", 1, 1, true, true), Occur.MUST }
            };
            Sort sort = new Sort(new SortField("BookNumber", SortFieldType.INT32));
            return FetchListInternal<ScriptureEntity>(query, Int32.MaxValue, sort).ConvertAll(ScriptureEntityConverter.ToBibleBook);
        }

        public BibleBook FetchChapters(int bookNum)
        {
            List<ScriptureEntity> entities = FetchChaptersInternal(bookNum);
            // bookNum must name a book with at least one indexed chapter, because entities[0]
            // supplies the book fields.
            BibleBook book = ScriptureEntityConverter.ToBibleBook(entities[0]);
            book.Chapters = entities.ConvertAll(ScriptureEntityConverter.ToBibleChapter);
            return book;
        }

        public BibleChapterCount FetchChapterCount(int bookNum)
        {
            // The count is the number of documents in the book that start at verse 1;
            // InsertChapterNav uses it to find a book's last chapter.
            List<ScriptureEntity> entities = FetchChaptersInternal(bookNum);
            return new BibleChapterCount
            {
                BookNumber = bookNum,
                Count = entities.Count,
            };
        }

        /// <summary>
        /// Example: a book whose chapters 1 to 5 each have a document starting at verse 1 yields
        /// five entities in chapter order.
        /// </summary>
        internal List<ScriptureEntity> FetchChaptersInternal(int bookNum)
        {
            BooleanQuery query = new BooleanQuery
            {
                { NumericRangeQuery.NewInt32Range("BookNumber", bookNum, bookNum, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("StartingVerseNumber", 1, 1, true, true), Occur.MUST }
            };
            Sort sort = new Sort(new SortField("ChapterNumber", SortFieldType.INT32));
            return FetchListInternal<ScriptureEntity>(query, Int32.MaxValue, sort);
        }

        public BibleBook FetchVerses(int bookNum, int chapterNum, string searchText, bool exactSearch)
        {
            List<ScriptureEntity> entities = FetchVersesInternal(bookNum, chapterNum, searchText, exactSearch);
            // An unknown book or chapter gives null rather than an empty book.
            if (entities.Count == 0)
            {
                return null;
            }
            BibleBook book = ScriptureEntityConverter.ToBibleBook(entities[0]);
            // Chapters[0] below assumes this is the first chapter added to the book.
            book.Chapters.Add(ScriptureEntityConverter.ToBibleChapter(entities[0]));
            book.Chapters[0].Verses = entities.ConvertAll(ScriptureEntityConverter.ToBibleVerse);
            InsertChapterNav(bookNum, book.Chapters[0]);

            // Highlight the scriptures if search was done.
            if (searchText != null)
            {
                BibleSearchMatch matchMode = exactSearch ? BibleSearchMatch.ExactPhrase : BibleSearchMatch.AllWords;
                // Search is rerun with this book and chapter as filters so that its highlighted
                // text can be copied back; a pageSize of 500 caps how many matching verses get
                // highlighted.
                BibleSearchResults results = Search(searchText, BibleSearchFilter.Bible, matchMode, pageSize: 500, bookNumber: bookNum, chapterNumber: chapterNum);

                // Copy the text to the scriptures in the book.
                var verses = book.Chapters[0].Verses;
                // Each hit is matched to a verse by StartingVerseNumber, and First throws if a hit
                // has no such verse; the book and chapter filters keep every hit inside this
                // chapter.
                results.Scriptures.ForEach(scripture => verses.First(verse => verse.StartingVerseNumber == scripture.StartingVerseNumber).VerseText = scripture.VerseText);
            }

            return book;
        }

        /// <summary>
        /// Fills PreviousChapter and NextChapter, which must already be non-null, crossing book
        /// boundaries where needed. Example: chapter 1 of book 2 points back to book 1's last
        /// chapter, found by counting its chapters. The first chapter of book 1 leaves its previous
        /// link unset.
        /// </summary>
        private void InsertChapterNav(int bookNum, BibleChapter bibleChapter)
        {
            // Chapter.
            // Set prev chapter.
            if (bibleChapter.ChapterNumber > 1)
            {
                bibleChapter.PreviousChapter.BookNumber = bookNum;
                bibleChapter.PreviousChapter.ChapterNumber = bibleChapter.ChapterNumber - 1;
            }
            else if (bookNum > 1)
            {
                bibleChapter.PreviousChapter.BookNumber = bookNum - 1;
                int chapterCount = this.FetchChapterCount(bookNum - 1).Count;
                bibleChapter.PreviousChapter.ChapterNumber = chapterCount;
            }

            // Set next chapter.
            int count = this.FetchChapterCount(bookNum).Count;
            // The next link stays in this book until the chapter equals the book's chapter count,
            // then moves to chapter 1 of the following book; the last chapter of book 66 leaves it
            // unset.
            if (bibleChapter.ChapterNumber < count)
            {
                bibleChapter.NextChapter.BookNumber = bookNum;
                bibleChapter.NextChapter.ChapterNumber = bibleChapter.ChapterNumber + 1;
            }
            else if (bookNum < 66)
            {
                bibleChapter.NextChapter.BookNumber = bookNum + 1;
                bibleChapter.NextChapter.ChapterNumber = 1;
            }
        }

        public BibleVerseCount FetchVerseCount(int bookNum, int chapterNum)
        {
            // The count is of indexed documents in the chapter, so a document spanning several
            // verses, as BuildReference allows, counts once.
            var entities = FetchVersesInternal(bookNum, chapterNum);
            return new BibleVerseCount
            {
                BookNumber = bookNum,
                ChapterNumber = chapterNum,
                Count = entities.Count
            };
        }

        // Note: Keep internal for unit testing.
        internal List<ScriptureEntity> FetchVersesInternal(int bookNum, int chapterNum, string? searchText = null, bool exactSearch = false)
        {
            BooleanQuery query = new BooleanQuery
            {
                { NumericRangeQuery.NewInt32Range("BookNumber", bookNum, bookNum, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("ChapterNumber", chapterNum, chapterNum, true, true), Occur.MUST }
            };
            // Sorting by starting verse keeps the verses in reading order.
            Sort sort = new Sort(new SortField("StartingVerseNumber", SortFieldType.INT32));

            return FetchListInternal<ScriptureEntity>(query, Int32.MaxValue, sort);
        }

        public BibleBook? FetchVerse(int bookNum, int chapter, int verse)
        {
            ScriptureEntity? entity = FetchVerseInternal(bookNum, chapter, verse);
            if (entity == null)
            {
                return null;
            }
            BibleBook book = ScriptureEntityConverter.ToBibleBook(entity);
            book.Chapters.Add(ScriptureEntityConverter.ToBibleChapter(entity));
            book.Chapters[0].Verses.Add(ScriptureEntityConverter.ToBibleVerse(entity));
            return book;
        }

        internal ScriptureEntity? FetchVerseInternal(int bookNum, int chapter, int verse)
        {
            BooleanQuery query = new BooleanQuery
            {
                { NumericRangeQuery.NewInt32Range("BookNumber", bookNum, bookNum, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("ChapterNumber", chapter, chapter, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("StartingVerseNumber", verse, verse, true, true), Occur.MUST }
            };
            // The verse is matched on StartingVerseNumber only, so a verse inside a stored range
            // that starts earlier is not found.
            return FindOneInternal<ScriptureEntity>(query);
        }

        internal List<ScriptureEntity> FetchVerses(List<int> verseIds)
        {
            Query query = QueryHelper.CreateVerseQuery(verseIds);
            // Results are ordered by starting verse alone, not by book or chapter first.
            Sort sort = new Sort(new SortField("StartingVerseNumber", SortFieldType.INT32));

            return FetchListInternal<ScriptureEntity>(query, Int32.MaxValue, sort);
        }

        private string BuildReference(ScriptureEntity scripture)
        {
            // Example: a scripture starting at 16 and ending at 18 in chapter 3 gives "Name
            // 3:16-18", while equal numbers give "Name 3:16".
            if (scripture.EndingVerseNumber > scripture.StartingVerseNumber)
            {
                return String.Format("{0} {1}:{2}-{3}", scripture.BookName, scripture.ChapterNumber, scripture.StartingVerseNumber, scripture.EndingVerseNumber);
            }
            return String.Format("{0} {1}:{2}", scripture.BookName, scripture.ChapterNumber, scripture.StartingVerseNumber);
        }

        protected override string GetInfobaseName()
        {
            // Example: version "V" at revision 3 gives "bible-V-3", so a new revision uses a
            // different index name.
            return $"bible-{BibleVersion}-{Revision}";
        }

        protected override OpenMode GetOpenMode()
        {
            // Lucene's CREATE mode replaces any existing index when a writer opens it.
            return OpenMode.CREATE;
        }
    }
}
