/*
 * Keeps a per-language index of sermon bookmarks, one per DateCode and SegmentId pair. AddBookmark
 * stamps the current time, deletes any bookmark at the same position and adds the new one before
 * committing; DeleteBookmark removes by the same key. A missing writer or an IOException gives
 * false, while other exceptions reach the caller. Fetches return every matching bookmark, sorted
 * by position.
 */
using Lucene.Net.Index;
using Lucene.Net.Search;
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;

namespace BradeNex.Service
{
    public class SermonBookmarkService : BaseService
    {
        public SermonBookmarkService(string languageCode)
        {
            LanguageCode = languageCode;
        }

        /// <summary>
        /// Supplies the language part of the index name used by GetInfobaseName.
        /// </summary>
        public string LanguageCode { get; set; }

        public bool AddBookmark(SermonBookmark bookmark)
        {
            using IndexWriter? writer = OpenIndexWriter();
            if (writer == null)
            {
                return false;
            }
            // The timestamp is written onto the caller's bookmark object before it is stored, as
            // Unix milliseconds.
            bookmark.Timestamp = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
            try
            {
                Query deleteQuery = GetDeleteBookmarkQuery(bookmark);
                // Deleting first means adding at an existing position replaces that bookmark
                // instead of duplicating it.
                writer.DeleteDocuments(deleteQuery);

                var entity = SermonBookmarkEntityConverter.ToSermonBookmarkEntity(bookmark);
                writer.AddDocument(entity.GetDocument());

                // applyAllDeletes makes the delete take effect together with the new document
                // before the commit.
                writer.Flush(triggerMerge: false, applyAllDeletes: true);
                writer.Commit();
            }
            catch (IOException)
            {
                // Only IOException turns into false; any other exception propagates to the caller.
                return false;
            }
            return true;
        }

        public bool DeleteBookmark(SermonBookmark bookmark)
        {
            using IndexWriter? writer = OpenIndexWriter();
            if (writer == null)
            {
                return false;
            }
            try
            {
                Query deleteQuery = GetDeleteBookmarkQuery(bookmark);
                writer.DeleteDocuments(deleteQuery);
                writer.Flush(triggerMerge: false, applyAllDeletes: true);
                writer.Commit();
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        private Query GetDeleteBookmarkQuery(SermonBookmark bookmark)
        {
            // Both clauses are MUST, so only a bookmark with this DateCode and this exact
            // SegmentId matches.
            BooleanQuery boolQuery = new BooleanQuery();

            TermQuery termQuery = new TermQuery(new Term("DateCode", bookmark.DateCode));
            boolQuery.Add(termQuery, Occur.MUST);

            Query query = NumericRangeQuery.NewInt64Range("SegmentId", bookmark.SegmentId, bookmark.SegmentId, true, true);
            boolQuery.Add(query, Occur.MUST);
            return boolQuery;
        }

        public IEnumerable<SermonBookmark> FetchBookmarks()
        {
            Query query = new MatchAllDocsQuery();
            Sort sort = new Sort(
                new SortField("DateCode", SortFieldType.STRING),
                new SortField("SegmentId", SortFieldType.INT64));

            // int.MaxValue means no practical cap; results are sorted by DateCode, then SegmentId.
            return FetchListInternal<SermonBookmarkEntity>(query, int.MaxValue, sort)
                .ConvertAll(SermonBookmarkEntityConverter.ToSermonBookmark);
        }

        public IEnumerable<SermonBookmark> FetchBookmarks(string dateCode)
        {
            Query query = new TermQuery(new Term("DateCode", dateCode));
            // Within one DateCode, results are ordered by SegmentId as a 64-bit number.
            Sort sort = new Sort(new SortField("SegmentId", SortFieldType.INT64));

            return FetchListInternal<SermonBookmarkEntity>(query, int.MaxValue, sort)
                .ConvertAll(SermonBookmarkEntityConverter.ToSermonBookmark);
        }

        #region Abstract overrides

        protected override string GetInfobaseName()
        {
            // Each language gets its own index, for example "sermonBookmarks-" followed by the
            // code.
            return "sermonBookmarks-" + LanguageCode;
        }

        protected override OpenMode GetOpenMode()
        {
            // Opens the existing bookmark index, or creates an empty one the first time.
            return OpenMode.CREATE_OR_APPEND;
        }
        #endregion
    }
}
