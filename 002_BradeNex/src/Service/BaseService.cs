/*
 * Base for services that each keep one Lucene index in a folder chosen by the subclass's
 * GetInfobaseName, with an optional open mode override. It opens readers, searchers and writers on
 * that folder and can delete it. It also feeds the JSON entries of a zip through a caller-supplied
 * callback into a writer, and maps search hits into entities through SetDocument. Failures are
 * logged and returned as null, false, -1 or an empty list instead of being thrown. Each fetch
 * helper opens and disposes its own reader, so it sees whatever was last committed.
 */
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Index;
using Lucene.Net.Index.Extensions;
using Lucene.Net.Search;
using Lucene.Net.Store;
using BradeNex.Utilities;
using System.IO.Compression;

namespace BradeNex.Service
{
    public abstract class BaseService
    {
        private const Lucene.Net.Util.LuceneVersion matchVersion = Lucene.Net.Util.LuceneVersion.LUCENE_48;
        protected readonly MHLogger logger;

        public BaseService()
        {
            // GetType() gives the concrete subclass, so log lines carry names such as
            // BibleBookmarkService rather than BaseService.
            logger = new MHLogger(GetType().Name);
        }

        /// <summary>
        /// The name picks both the index folder and the folder used for temporary files during
        /// import.
        /// </summary>
        protected abstract string GetInfobaseName();

        /// <summary>
        /// Only entries ending in .json, compared case-insensitively, are handed to processFile
        /// along with the writer, the entry name and the entry's text; a false from the callback
        /// stops the import at once. Nothing is committed here, so the caller decides when the
        /// writer's changes are kept.
        /// </summary>
        protected async Task<bool> ImportZipStream(IndexWriter indexWriter, Stream fileStream, Func<IndexWriter, string, string, bool> processFile, IProgress<double>? progressHandler = null)
        {
            try
            {
                using (var zip = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    // Progress counts JSON entries but divides by all entries, so a zip of four
                    // entries with three JSON files reports 0.25, 0.5 and 0.75.
                    double index = 0;
                    foreach (var entry in zip.Entries)
                    {
                        if (Path.GetExtension(entry.Name).ToLower() == ".json")
                        {
                            var tempFile = PlatformService.GetTempFilePath(GetInfobaseName(), entry.Name);
                            // Overwrite is allowed so a temp file left behind with the same name
                            // does not make extraction throw.
                            entry.ExtractToFile(tempFile, true);
                            using (var tempFileStream = new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose))
                            {
                                using (var reader = new StreamReader(tempFileStream))
                                {
                                    string jsonString = await reader.ReadToEndAsync();
                                    if (!processFile(indexWriter, entry.Name, jsonString))
                                    {
                                        // The temp file is deleted when its stream closes, on an
                                        // early return or exception too.
                                        return false;
                                    }
                                }
                            }

                            if (progressHandler != null)
                            {
                                progressHandler.Report(++index / zip.Entries.Count);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error($"ImportZipStream error={e}", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the whole index folder recursively, and does nothing when the folder is absent.
        /// </summary>
        internal void DeleteIndex()
        {
            if (InfobaseExists())
            {
                System.IO.Directory.Delete(InfobaseFolder().FullName, true);
            }
        }

        public bool InfobaseExists()
        {
            return InfobaseFolder().Exists;
        }

        /// <summary>
        /// Unlike GetIndexReader it does not check the folder first, so a missing index shows up as
        /// a logged open failure and null.
        /// </summary>
        public virtual IndexSearcher? GetIndexSearcher()
        {
            try
            {
                return new IndexSearcher(DirectoryReader.Open(FSDirectory.Open(InfobaseFolder())));
            }
            catch (Exception e)
            {
                logger.Error($"GetIndexSearcher error={e}", e);
                return null;
            }
        }

        /// <summary>
        /// A missing folder gives null without logging; otherwise the caller owns the returned
        /// reader and must dispose it.
        /// </summary>
        public virtual IndexReader? GetIndexReader()
        {
            var folder = InfobaseFolder();
            if (!folder.Exists)
            {
                return null;
            }

            FSDirectory dir = FSDirectory.Open(folder);

            try
            {
                return DirectoryReader.Open(dir);
            }
            catch (Exception e)
            {
                logger.Error($"GetIndexReader error={e}", e);
                return null;
            }
        }

        public virtual IndexWriter? OpenIndexWriter()
        {
            try
            {
                // The empty stop-word set keeps words such as "the" and "and" in the index, so
                // they can be searched.
                Lucene.Net.Analysis.Analyzer analyzer = new StandardAnalyzer(matchVersion, Lucene.Net.Analysis.Util.CharArraySet.EMPTY_SET);

                var indexWriterConfig = new IndexWriterConfig(matchVersion, analyzer);
                indexWriterConfig.SetOpenMode(GetOpenMode());

                // Lucene's write lock allows one open writer per folder; while another writer is
                // open this throws, and null is returned.
                return new IndexWriter(FSDirectory.Open(InfobaseFolder()), indexWriterConfig);
            }
            catch (Exception e)
            {
                logger.Error($"OpenIndexWriter error={e}", e);
                return null;
            }
        }

        private DirectoryInfo InfobaseFolder()
        {
            return PlatformService.GetInfobaseFolder(GetInfobaseName());
        }

        protected virtual OpenMode GetOpenMode() { return OpenMode.CREATE_OR_APPEND; }

        /// <summary>
        /// Returns up to maxRecords hits in the given sort order, each built as a new T filled by
        /// SetDocument. A missing index, too many clauses or an IO error gives an empty list, while
        /// other exceptions propagate.
        /// </summary>
        internal List<T> FetchListInternal<T>(Query query, int maxRecords, Sort sortBy) where T : Model.Entity.BaseEntity, new()
        {
            try
            {
                // The reader is disposed when the method returns, after all documents have been
                // loaded into entities.
                using var indexReader = GetIndexReader();
                if (indexReader == null)
                {
                    return new List<T>();
                }

                var topDocs = new IndexSearcher(indexReader).Search(query, maxRecords, sortBy);

                var entities = new List<T>();
                foreach (var scoreDoc in topDocs.ScoreDocs)
                {
                    var entity = new T();
                    entity.SetDocument(indexReader.Document(scoreDoc.Doc));
                    entities.Add(entity);
                }

                return entities;
            }
            catch (BooleanQuery.TooManyClausesException e)
            {
                logger.Error($"FetchListInternal error={e}", e);
                return new List<T>();
            }
            catch (IOException e)
            {
                logger.Error($"FetchListInternal error={e}", e);
                return new List<T>();
            }
        }

        /// <summary>
        /// Returns -1 for a missing index or an error, so callers can tell it apart from a count of
        /// 0.
        /// </summary>
        internal int FetchCountInternal<T>(Query query) where T : Model.Entity.BaseEntity, new()
        {
            try
            {
                using var indexReader = GetIndexReader();
                if (indexReader == null)
                {
                    return -1;
                }

                var topDocs = new IndexSearcher(indexReader).Search(query, int.MaxValue);

                return topDocs.TotalHits;
            }
            catch (BooleanQuery.TooManyClausesException e)
            {
                logger.Error($"FetchCountInternal error={e}", e);
                return -1;
            }
            catch (IOException e)
            {
                logger.Error($"FetchCountInternal error={e}", e);
                return -1;
            }
        }

        /// <summary>
        /// Takes the top-scoring hit only; no match, a missing index or an error all give null.
        /// </summary>
        internal T? FindOneInternal<T>(Query query) where T : Model.Entity.BaseEntity, new()
        {
            try
            {
                using var indexReader = GetIndexReader();
                if (indexReader == null)
                {
                    return null;
                }

                var topDocs = new IndexSearcher(indexReader).Search(query, 1);

                if (topDocs.TotalHits > 0)
                {
                    var scoreDoc = topDocs.ScoreDocs[0];
                    var entity = new T();
                    entity.SetDocument(indexReader.Document(scoreDoc.Doc));
                    return entity;
                }
            }
            catch (BooleanQuery.TooManyClausesException e)
            {
                logger.Error($"FindOneInternal error={e}", e);
                return null;
            }
            catch (IOException e)
            {
                logger.Error($"FindOneInternal error={e}", e);
                return null;
            }

            return null;
        }
    }
}
