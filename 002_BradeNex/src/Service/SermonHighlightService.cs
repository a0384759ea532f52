/*
 * Stores and reads per-sermon highlight records in a Lucene index kept separately for each
 * language code, using the BaseService helpers to open writers and run queries. UpdateHighlights
 * converts the incoming highlights to entities. For each entity it deletes any stored document
 * with the same DateCode and SegmentId, then adds the new one, so the segment's earlier entry is
 * replaced. A ColorId of zero or less only clears the entry. FetchHighlights reads every record
 * for a date code, sorted by SegmentId, and converts them back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Search;
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;

namespace BradeNex.Service
{
    public class SermonHighlightService : BaseService
    {
        #region constructors

        /// <summary>
        /// LanguageCode selects the index that GetInfobaseName names, so every read and write goes
        /// to that language's highlight index.
        /// </summary>
        public SermonHighlightService(string languageCode)
        {
            LanguageCode = languageCode;
        }

        #endregion

        #region properties

        public string LanguageCode { get; set; }

        #endregion

        #region public methods

        public bool UpdateHighlights(string dateCode, List<SermonHighlight> highlights)
        {
            using (var indexWriter = OpenIndexWriter())
            {
                // OpenIndexWriter can give null, in which case nothing is written and the caller
                // gets false.
                if (indexWriter == null) return false;
                try
                {
                    var entities = SermonHighlightEntityConverter.ToSermonHighlightEntityList(dateCode, highlights);

                    //Delete existing highlights in the range of the selection
                    foreach (var entity in entities)
                    {
                        // Both clauses must match: the date code term and a SegmentId range whose
                        // bounds are equal and inclusive, e.g. 42 to 42 hits only segment 42.
                        var query = new BooleanQuery
                        {
                            {new TermQuery(new Term("DateCode", dateCode)), Occur.MUST},
                            {NumericRangeQuery.NewInt64Range("SegmentId", entity.SegmentId, entity.SegmentId, true, true), Occur.MUST}
                        };
                        indexWriter.DeleteDocuments(query);

                        // A non-positive ColorId means removal: the old document has just been
                        // deleted and nothing replaces it.
                        if (entity.ColorId > 0)
                        {
                            indexWriter.AddDocument(entity.GetDocument());
                        }
                    }

                    // Flushes with deletes applied, then commits once after the whole loop, so the
                    // batch of deletes and adds is saved in a single commit.
                    indexWriter.Flush(false, true);
                    indexWriter.Commit();
                }
                catch (IOException)
                {
                    //do nothing on exception since this is called from a place that can tolerate failure
                    return false;
                }

                return true;
            }
        }

        public IEnumerable<SermonHighlight> FetchHighlights(string dateCode)
        {
            var query = new TermQuery(new Term("DateCode", dateCode));
            // SegmentId is sorted as a 64-bit integer, matching the Int64 range query used when
            // writing.
            var sort = new Sort(new SortField("SegmentId", SortFieldType.INT64));
            // int.MaxValue as the limit asks for every match for this date code.
            var entities = FetchListInternal<SermonHighlightEntity>(query, int.MaxValue, sort);
            return SermonHighlightEntityConverter.ToSermonHighlightList(entities);
        }

        #endregion

        #region overrides

        protected override string GetInfobaseName()
        {
            // Language "en", for example, gives the index name sermonHighlights-en.
            return $"sermonHighlights-{LanguageCode}";
        }

        protected override OpenMode GetOpenMode()
        {
            // CREATE_OR_APPEND creates the index on the first write and keeps existing documents
            // on later opens. The delete-then-add update depends on this.
            return OpenMode.CREATE_OR_APPEND;
        }

        #endregion
    }
}
