/*
 * Manages the per-language Lucene sermon index, in which each document holds one block of a sermon
 * as a QuoteEntity. SaveIndex can replace the index files from a zip. ImportSermonFile updates the
 * index one sermon at a time from JSON entries in a zip, passing each entry to IndexSermon. Search
 * cleans user text, parses it into an analyzed query that can be limited to one sermon, and
 * returns one page of quotes with highlighted text. The lookups build exact-match queries on
 * SermonId, DateCode, BlockNumber or BlockId. Filtering on BlockNumber 1 selects each sermon's
 * first block, so each sermon appears once in listings and counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Analyzing;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Util;
using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using BradeNex.Utilities;
using BradeNex.Utilities.Enums;
using BradeNex.Utilities.Lucene;
using Newtonsoft.Json;

namespace BradeNex.Service
{
    public class SermonService : BaseService
    {
        #region constants

        /// <summary>
        /// Upper bound for pageSize in Search; a request for 5000 is cut to 1000.
        /// </summary>
        private const int MAX_PAGE_SIZE = 1000;

        #endregion

        #region constructors

        public SermonService(string languageCode)
        {
            LanguageCode = languageCode;
        }

        #endregion

        #region properties

        public string LanguageCode { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Unpacks a zip into this language's index folder, overwriting files with the same names;
        /// files already there but not in the zip are kept. Any exception is logged and gives
        /// false.
        /// </summary>
        public bool SaveIndex(string zipFilePath)
        {
            // Declared outside the try block so the catch can include the destination path in the
            // log.
            var destFolder = PlatformService.GetInfobaseFolder(GetInfobaseName()).FullName;
            try
            {
                using var zipStream = File.OpenRead(zipFilePath);
                ZipFile.ExtractToDirectory(zipStream, destFolder, true);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error($"Installing sermon index: {ex}, language={LanguageCode}, SourcePath={zipFilePath}, DestPath={destFolder}", ex);
                return false;
            }
        }

        /// <summary>
        /// Opens one writer for the whole zip and passes IndexSermon to ImportZipStream as the
        /// handler for each entry. The writer is disposed when the method exits, after the awaited
        /// import has finished.
        /// </summary>
        public async Task<bool> ImportSermonFile(string filePath)
        {
            using var indexWriter = OpenIndexWriter();
            if (indexWriter == null) return false;

            try
            {
                using var zipStream = File.OpenRead(filePath);
                return await ImportZipStream(indexWriter, zipStream, IndexSermon);
            }
            catch (Exception ex)
            {
                logger.Error($"ImportSermonFile(\"{filePath}\"): {ex}, language={LanguageCode}", ex);
                return false;
            }
        }

        protected bool IndexSermon(IndexWriter indexWriter, string fileName, string contents)
        {
            // Each entry's contents are parsed as a SermonDTO; a null result counts as failure for
            // that entry and nothing is deleted.
            var sermonDTO = JsonConvert.DeserializeObject<SermonDTO>(contents);
            if (sermonDTO == null) return false;
            var entities = SermonDTOConverter.ToQuoteEntityList(sermonDTO);

            try
            {
                //first, delete existing sermon blocks
                var query = NumericRangeQuery.NewInt64Range("SermonId", sermonDTO.Id, sermonDTO.Id, true, true);
                // Deleting by SermonId before adding means a re-import replaces every block of the
                // sermon, so blocks missing from the new file are also removed.
                indexWriter.DeleteDocuments(query);

                //then add them back in
                foreach (var entity in entities)
                {
                    indexWriter.AddDocument(entity.GetDocument());
                }

                // Flushes with deletes applied and commits after each sermon, so each imported
                // sermon is saved in its own commit.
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

        public SermonSearchResults Search(string searchText, SermonSearchFilter filterMode, SermonSearchMatch matchMode, long sermonId = 0, int pageNumber = 1, int pageSize = 100)
        {
            pageSize = Math.Min(pageSize, MAX_PAGE_SIZE);

            const string keyField = "BlockText";
            using Analyzer analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48, CharArraySet.EMPTY_SET);
            // AnalyzingQueryParser also passes wildcard and prefix terms through the analyzer, and
            // AnalyzeRangeTerms does the same for ranges. With AND as the default operator, every
            // word must appear in a block.
            QueryParser parser = new AnalyzingQueryParser(LuceneVersion.LUCENE_48, keyField, analyzer)
            {
                DefaultOperator = Operator.AND,
                AnalyzeRangeTerms = true
            };

            searchText = QueryHelper.RemoveDashInDateCode(searchText);
            searchText = QueryHelper.ReplaceNonStandardPunctuation(searchText);
            searchText = QueryHelper.RenameSermonFieldNames(searchText);
            searchText = QueryHelper.EscapePunctuation(searchText);
            // Exact-phrase mode wraps the whole cleaned text in quotes, e.g. love one another
            // becomes "love one another", so the words must appear next to each other and in that
            // order.
            if (matchMode == SermonSearchMatch.ExactPhrase)
            {
                searchText = $"\"{searchText}\"";
            }

            Query query;
            try
            {
                query = parser.Parse(searchText);
            }
            catch (ParseException)
            {
                // Text the parser rejects gives an empty result instead of an exception.
                return new SermonSearchResults();
            }

            if (filterMode == SermonSearchFilter.CurrentSermon)
            {
                // The sermon restriction applies only when the id is positive. With the default id
                // of 0, CurrentSermon searches every sermon.
                if (sermonId > 0)
                {
                    var boolQuery = new BooleanQuery
                    {
                        {query, Occur.MUST},
                        {
                            NumericRangeQuery.NewInt64Range("SermonId", sermonId, sermonId, true, true), Occur.MUST
                        }
                    };
                    query = boolQuery;
                }
            }

            using var indexReader = GetIndexReader();
            // If no index reader can be opened, the result is empty.
            if (indexReader == null) return new SermonSearchResults();

            var searcher = new MHIndexSearcher(indexReader);

            // Hits are ranked by score, with ties broken by SortDate as a string and then by
            // BlockNumber.
            var sort = new Sort(SortField.FIELD_SCORE, new SortField("SortDate", SortFieldType.STRING), new SortField("BlockNumber", SortFieldType.INT32));
            var topDocs = searcher.Search(query, pageNumber, pageSize, sort);
            // The highlighter uses the same analyzer and query, so it marks the terms this search
            // matched.
            var highlighter = new TextHighlighter(analyzer, query, keyField);
            var entities = new List<QuoteEntity>();
            QuoteEntity entity;
            foreach (var scoreDoc in topDocs.ScoreDocs)
            {
                entity = new QuoteEntity();
                // Loads each hit's stored fields and replaces BlockText with its highlighted form
                // before conversion to Quote.
                entity.SetDocument(indexReader.Document(scoreDoc.Doc));
                entity.BlockText = highlighter.GetHighlightedText(entity.BlockText);
                entities.Add(entity);
            }

            // PageCount rounds up: 250 hits with pageSize 100 gives 2.5, so 3 pages; 0 hits gives
            // 0 pages.
            var pageInfo = new PageInfo
            {
                TotalHits = topDocs.TotalHits,
                PageNumber = pageNumber,
                PageSize = pageSize,
                PageCount = (int)decimal.Ceiling((decimal)((1.0f * topDocs.TotalHits) / pageSize))
            };

            return new SermonSearchResults
            {
                PageInfo = pageInfo,
                Quotes = entities.ConvertAll(QuoteEntityConverter.ToQuote)
            };
        }

        /// <summary>
        /// Builds sermon-level data from the sermon's block 1 document, or returns null if there is
        /// none. Blocks stays as QuoteEntityConverter.ToSermon leaves it.
        /// </summary>
        public Sermon FindById(long sermonId)
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt64Range("SermonId", sermonId, sermonId, true, true), Occur.MUST
                },
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", 1, 1, true, true), Occur.MUST
                }
            };

            var entity = FindOneInternal<QuoteEntity>(query);
            return entity != null ? QuoteEntityConverter.ToSermon(entity) : null;
        }

        /// <summary>
        /// Builds sermon data from one block document that has this date code, or returns null if
        /// there is none.
        /// </summary>
        public Sermon FindByDateCode(string dateCode)
        {
            var query = new TermQuery(new Term("DateCode", dateCode));
            var entity = FindOneInternal<QuoteEntity>(query);
            return entity != null ? QuoteEntityConverter.ToSermon(entity) : null;
        }

        /// <summary>
        /// Sermon data with the one requested block appended to Blocks. For example, a date code
        /// with BlockNumber 3 adds block 3.
        /// </summary>
        public Sermon FindByBlockNumber(string dateCode, int blockNumber)
        {
            var query = new BooleanQuery
            {
                {
                    new TermQuery(new Term("DateCode", dateCode)), Occur.MUST
                },
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", blockNumber, blockNumber, true, true), Occur.MUST
                }
            };

            var entity = FindOneInternal<QuoteEntity>(query);
            if (entity == null) return null;
            var sermon = QuoteEntityConverter.ToSermon(entity);
            sermon.Blocks.Add(QuoteEntityConverter.ToSermonBlock(entity));

            return sermon;
        }

        /// <summary>
        /// Exact BlockId lookup that returns the raw entity without converting it.
        /// </summary>
        internal QuoteEntity FindByBlockIdInternal(long blockId)
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt64Range("BlockId", blockId, blockId, true, true), Occur.MUST
                }
            };

            return FindOneInternal<QuoteEntity>(query);
        }

        /// <summary>
        /// Returns every block of the sermon with this date code. When searchText is given,
        /// matching blocks carry highlighted text.
        /// </summary>
        public Sermon FindBlocks(string dateCode, string searchText = null, bool exactSearch = false)
        {
            var query = new TermQuery(new Term("DateCode", dateCode));
            return FindBlocksInternal(query, searchText, exactSearch);
        }

        private Sermon FindBlocksInternal(Query query, string searchText, bool exactSearch)
        {
            // Page size for the in-sermon highlight pass; matches beyond the first 500 keep their
            // plain text.
            const int blockPageSize = 500;
            var sort = new Sort(new SortField("BlockNumber", SortFieldType.INT32));
            // Sorting by BlockNumber keeps Blocks in ascending block order.
            var entities = FetchListInternal<QuoteEntity>(query, int.MaxValue, sort);
            // No blocks for the query gives null.
            if (entities == null || entities.Count == 0) return null;

            // The first block supplies the sermon-level fields.
            var entity = entities[0];
            var sermon = QuoteEntityConverter.ToSermon(entity);
            sermon.Blocks = entities.ConvertAll(QuoteEntityConverter.ToSermonBlock);
            if (searchText != null)
            {
                // Reuses Search limited to this sermon's SermonId; exactSearch selects phrase
                // matching or all-words matching.
                var sermonResults = Search(searchText, SermonSearchFilter.CurrentSermon, exactSearch ? SermonSearchMatch.ExactPhrase : SermonSearchMatch.AllWords,
                    entity.SermonId, pageSize: blockPageSize);
                sermonResults.Quotes.ForEach(quote=>
                {
                    // Writes highlighted text back by position, which assumes blocks are numbered
                    // from 1 with no gaps: BlockNumber 5 goes to index 4.
                    sermon.Blocks[quote.BlockNumber-1].BlockText = quote.BlockText;
                });
            }

            return sermon;
        }

        /// <summary>
        /// Like FindByBlockNumber, but looked up by BlockId: sermon fields with that one block
        /// appended, or null if none matches.
        /// </summary>
        public Sermon FindBlock(long blockId)
        {
            var entity = FindBlockInternal(blockId);
            if (entity == null) return null;
            var sermon = QuoteEntityConverter.ToSermon(entity);
            sermon.Blocks.Add(QuoteEntityConverter.ToSermonBlock(entity));
            return sermon;
        }

        internal QuoteEntity FindBlockInternal(long blockId)
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt64Range("BlockId", blockId, blockId, true, true), Occur.MUST
                }
            };

            return FindOneInternal<QuoteEntity>(query);
        }

        /// <summary>
        /// Lists one Sermon per block 1 document, ordered by SortDate compared as strings.
        /// </summary>
        public List<Sermon> FetchSermons()
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", 1, 1, true, true), Occur.MUST
                }
            };
            var sort = new Sort(new SortField("SortDate", SortFieldType.STRING));
            var entities = FetchListInternal<QuoteEntity>(query, int.MaxValue, sort);
            return entities.ConvertAll(QuoteEntityConverter.ToSermon);
        }

        /// <summary>
        /// Uses the same block 1 filter in index order and converts each hit to a revision record.
        /// </summary>
        internal List<SermonRevision> FetchSermonRevisions()
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", 1, 1, true, true), Occur.MUST
                }
            };
            var entities = FetchListInternal<QuoteEntity>(query, int.MaxValue, Sort.INDEXORDER);
            return entities.ConvertAll(QuoteEntityConverter.ToSermonRevision);
        }

        /// <summary>
        /// Counts sermons by counting block 1 documents.
        /// </summary>
        public int FetchSermonCount()
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", 1, 1, true, true), Occur.MUST
                }
            };

            return FetchCountInternal<QuoteEntity>(query);
        }

        /// <summary>
        /// Returns sermon ids in SortDate order, read from block 1 documents.
        /// </summary>
        public List<long> FetchSermonIds()
        {
            var query = new BooleanQuery
            {
                {
                    NumericRangeQuery.NewInt32Range("BlockNumber", 1, 1, true, true), Occur.MUST
                }
            };
            var sort = new Sort(new SortField("SortDate", SortFieldType.STRING));
            var entities = FetchListInternal<QuoteEntity>(query, int.MaxValue, sort);
            return entities.ConvertAll(quote=>quote.SermonId);
        }

        #endregion

        #region overrides

        protected override string GetInfobaseName()
        {
            // Language "en", for example, maps to the index named message-en; SaveIndex extracts
            // into this same folder.
            return $"message-{LanguageCode}";
        }

        protected override OpenMode GetOpenMode()
        {
            // Creates the index on the first open and keeps existing documents on later opens,
            // which IndexSermon's delete-then-add depends on.
            return OpenMode.CREATE_OR_APPEND;
        }

        #endregion
    }
}
