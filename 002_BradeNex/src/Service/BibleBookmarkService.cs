/*
 * Keeps Bible bookmarks in an index for each language and version. AddBookmark deletes any
 * bookmark at the same book, chapter and verse before adding, so it replaces rather than
 * duplicates. Both writes open, commit and dispose their own writer. Reads go through
 * FetchListInternal with numeric sorts on the verse position fields.
 */
using Lucene.Net.Index;
using Lucene.Net.Index.Extensions;
using Lucene.Net.Search;
using BradeNex.Model;
using BradeNex.Model.Entity.Converter;

namespace BradeNex.Service
{
    public class BibleBookmarkService: BaseService
    {
        public BibleBookmarkService(string languageCode, string bibleVersion)
        {
            LanguageCode = languageCode;
            BibleVersion = bibleVersion;
        }

        /// <summary>
        /// GetInfobaseName reads these on each call, so changing them later points every following
        /// call at another index folder.
        /// </summary>
        public string LanguageCode { get; set; }
        public string BibleVersion { get; set; }

        public bool AddBookmark(BibleBookmark bookmark)
        {
            using (var indexWriter = OpenIndexWriter())
            {
                if (indexWriter == null)
                {
                    return false;
                }

                // Any timestamp on the incoming bookmark is overwritten with the current time in
                // Unix milliseconds.
                bookmark.Timestamp = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                try
                {
                    // Deleting and then adding in one commit gives replace semantics, leaving a
                    // single bookmark at that verse position.
                    var query = GetDeleteBookmarkQuery(bookmark);
                    indexWriter.DeleteDocuments(query);

                    var bookmarkEntity = BibleBookmarkEntityConverter.ToBibleBookmarkEntity(bookmark);
                    indexWriter.AddDocument(bookmarkEntity.GetDocument());

                    // Flushes without triggering merges while applying the deletes, then Commit
                    // makes both changes durable before the writer is disposed.
                    indexWriter.Flush(false, true);
                    indexWriter.Commit();
                }
                catch (IOException)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns true even when no bookmark matched, since deleting nothing is not an error.
        /// </summary>
        public bool DeleteBookmark(BibleBookmark bookmark)
        {
            using (var indexWriter = OpenIndexWriter())
            {
                if (indexWriter == null)
                {
                    return false;
                }

                try
                {
                    var query = GetDeleteBookmarkQuery(bookmark);
                    indexWriter.DeleteDocuments(query);

                    indexWriter.Flush(false, true);
                    indexWriter.Commit();
                }
                catch (IOException)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Numeric fields need range queries, so each field is matched by a single-value inclusive
        /// range. Book 1, chapter 3, verse 16 gives the ranges [1,1], [3,3] and [16,16], all of
        /// them required.
        /// </summary>
        private Query GetDeleteBookmarkQuery(BibleBookmark bookmark)
        {
            var booleanQuery = new BooleanQuery();
            booleanQuery.Add(NumericRangeQuery.NewInt32Range("BookNumber", bookmark.BookNumber, bookmark.BookNumber, true, true), Occur.MUST);
            booleanQuery.Add(NumericRangeQuery.NewInt32Range("ChapterNumber", bookmark.ChapterNumber, bookmark.ChapterNumber, true, true), Occur.MUST);
            booleanQuery.Add(NumericRangeQuery.NewInt32Range("VerseNumber", bookmark.VerseNumber, bookmark.VerseNumber, true, true), Occur.MUST);
            return booleanQuery;
        }

        /// <summary>
        /// Returns every bookmark ordered by book, then chapter, then verse.
        /// </summary>
        public IEnumerable<BibleBookmark> FetchBookmarks()
        {
            var query = new MatchAllDocsQuery();
            var sort = new Sort(new SortField[]{
                        new SortField("BookNumber", SortFieldType.INT32),
                        new SortField("ChapterNumber", SortFieldType.INT32),
                        new SortField("VerseNumber", SortFieldType.INT32)
                    });
            return FetchListInternal<Model.Entity.BibleBookmarkEntity>(query, int.MaxValue, sort)
                .ConvertAll(x => BibleBookmarkEntityConverter.ToBibleBookmark(x));
        }

        /// <summary>
        /// Returns the bookmarks of one chapter ordered by verse.
        /// </summary>
        public IEnumerable<BibleBookmark> FetchBookmarks(int bookNumber, int chapterNumber)
        {
            var query = new BooleanQuery();
            query.Add(NumericRangeQuery.NewInt32Range("BookNumber", bookNumber, bookNumber, true, true), Occur.MUST);
            query.Add(NumericRangeQuery.NewInt32Range("ChapterNumber", chapterNumber, chapterNumber, true, true), Occur.MUST);
            var sort = new Sort(new SortField("VerseNumber", SortFieldType.INT32));
            return FetchListInternal<Model.Entity.BibleBookmarkEntity>(query, int.MaxValue, sort)
                .ConvertAll(x => BibleBookmarkEntityConverter.ToBibleBookmark(x));
        }

        protected override string GetInfobaseName()
        {
            return $"bibleBookmarks-{LanguageCode}-{BibleVersion}";
        }

        protected override OpenMode GetOpenMode()
        {
            return OpenMode.CREATE_OR_APPEND;
        }
    }
}
