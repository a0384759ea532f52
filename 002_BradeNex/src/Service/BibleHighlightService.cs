/*
 * Stores and reads per-verse colour highlights in a Lucene index whose name combines a language
 * code and a Bible version. UpdateHighlights opens a writer on every call. For each verse in the
 * given chapter's list, it deletes the stored document and adds a replacement, then flushes and
 * commits. FetchHighlights reads one chapter's highlights back in verse order. GetInfobaseName and
 * GetOpenMode are overrides that supply BaseService with the index name and the Lucene open mode.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using BradeNex.Utilities.Enums;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace BradeNex.Service
{
    public class BibleHighlightService : BaseService
    {
        public BibleHighlightService(String languageCode, string bibleVersion)
        {
            LanguageCode = languageCode;
            BibleVersion = bibleVersion;
        }

        public String LanguageCode { get; set; }

        public String BibleVersion { get; set; }

        // Highlights are indexed with BookNumber, ChapterNumber and VerseNumber. Querying by
        // chapter requires chapter indexing as well so we must open, index, and close the database
        // for each update request.
        public bool UpdateHighlights(int bookNumber, int chapterNumber, List<BibleHighlight> highlights)
        {
            using (IndexWriter writer = OpenIndexWriter())
            {
                // A null writer means the index could not be opened, so the caller gets false and
                // nothing is changed.
                if (writer == null)
                {
                    return false;
                }

                try
                {
                    foreach (BibleHighlightEntity entity in BibleHighlightEntityConverter.ToBibleHighlightEntityList(bookNumber, chapterNumber, highlights))
                    {
                        // Delete existing document
                        BooleanQuery query = new BooleanQuery
                        {
                            { NumericRangeQuery.NewInt32Range("BookNumber", bookNumber, bookNumber, true, true), Occur.MUST },
                            { NumericRangeQuery.NewInt32Range("ChapterNumber", chapterNumber, chapterNumber, true, true), Occur.MUST },
                            { NumericRangeQuery.NewInt32Range("VerseNumber", entity.VerseNumber, entity.VerseNumber, true, true), Occur.MUST }
                        };
                        // The delete must come before the add because Lucene applies a delete to
                        // documents already buffered in the writer, so reversing the order would
                        // also remove the new highlight.
                        writer.DeleteDocuments(query);

                        // A ColorId of zero or less is a removal: the old document is deleted and
                        // nothing replaces it.
                        if (entity.ColorId > 0)
                        {
                            writer.AddDocument(entity.GetDocument());
                        }
                    }
                    // Deletes are applied before the commit, so a reader opened afterwards sees
                    // only the replacement documents for each verse.
                    writer.Flush(triggerMerge: false, applyAllDeletes: true);
                    writer.Commit();
                }
                catch (IOException)
                {
                    // Only an IOException becomes false; any other exception from the converter or
                    // the writer propagates to the caller.
                    return false;
                }
                return true;
            }
        }

        public IEnumerable<BibleHighlight> FetchHighlights(int bookNumber, int chapterNumber)
        {
            BooleanQuery query = new BooleanQuery
            {
                { NumericRangeQuery.NewInt32Range("BookNumber", bookNumber, bookNumber, true, true), Occur.MUST },
                { NumericRangeQuery.NewInt32Range("ChapterNumber", chapterNumber, chapterNumber, true, true), Occur.MUST }
            };
            Sort sort = new Sort(new SortField("VerseNumber", SortFieldType.INT32));
            // A limit of Int32.MaxValue returns every highlight in the chapter, sorted by verse
            // number.
            return FetchListInternal<BibleHighlightEntity>(query, Int32.MaxValue, sort).ConvertAll(BibleHighlightEntityConverter.ToBibleHighlight);
        }

        protected override string GetInfobaseName()
        {
            // Example: language "en" and version "V" give "bibleHighlights-en-V", so each pair has
            // a separate index.
            return "bibleHighlights-" + LanguageCode + "-" + BibleVersion;
        }

        protected override OpenMode GetOpenMode()
        {
            // Lucene's CREATE_OR_APPEND opens an existing index or creates it the first time, so
            // earlier highlights survive between writers.
            return OpenMode.CREATE_OR_APPEND;
        }
    }
}
