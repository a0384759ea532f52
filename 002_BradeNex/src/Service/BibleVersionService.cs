/*
 * Keeps the catalogue of installed Bible versions in one Lucene index, with an entry per language
 * code and version string. A single shared instance serialises its two writers, SaveBibleVersion
 * and DeleteBibleVersion, by locking on itself. Reads take no lock and are capped at
 * MAX_BIBLE_VERSIONS results. Saving reads the current entry first and replaces it only when the
 * incoming UpdatedOn is newer, so saving the same data again leaves the stored entries unchanged.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using Lucene.Net.Index;
using Lucene.Net.Search;
using System.Linq;

namespace BradeNex.Service
{
    public class BibleVersionService : BaseService
    {
        /// <summary>
        /// Only access point; the private constructor stops other code from creating further
        /// instances.
        /// </summary>
        public static BibleVersionService Instance { get { return instance; } }

        /// <summary>
        /// Upper bound on the entries returned by each list query; entries beyond it are not
        /// returned.
        /// </summary>
        private static readonly int MAX_BIBLE_VERSIONS = 200;

        private static BibleVersionService instance = new BibleVersionService();

        private BibleVersionService()
        {
        }

        internal void SaveBibleVersion(BibleVersionEntity bibleVersion)
        {
            // Locking on the singleton stops the read-compare-write sequence from interleaving
            // with another save or delete in the same process.
            lock (this)
            {
                // The current entry is read first so that the choice to add, replace or skip rests
                // on its UpdatedOn.
                BibleVersionEntity? savedEntity = FetchBibleVersionInternal(bibleVersion.LanguageCode, bibleVersion.Version);

                using (IndexWriter writer = OpenIndexWriter())
                {
                    try
                    {
                        if (writer != null)
                        {
                            // If an entry exists and its UpdatedOn is equal or newer, neither
                            // branch runs and the commit below writes no change.
                            if (savedEntity == null)
                            {
                                writer.AddDocument(bibleVersion.GetDocument());
                            }
                            else if (bibleVersion.UpdatedOn > savedEntity.UpdatedOn)
                            {
                                // The match is on language and version, so the same version
                                // string under another language keeps its own entry.
                                writer.DeleteDocuments(VersionQuery(bibleVersion.LanguageCode, bibleVersion.Version));
                                writer.AddDocument(bibleVersion.GetDocument());
                            }
                            // Commit only after the internal save.
                            writer.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and swallowed, so the caller is not told that the
                        // save did not happen.
                        logger.Error($"SaveBibleVersion: {ex}, bibleVersion={bibleVersion.Version}", ex);

                        if (writer != null)
                        {
                            // Rollback discards the pending changes and closes the writer.
                            writer.Rollback();
                        }
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Dispose();
                        }
                    }
                }
            }
        }

        internal void DeleteBibleVersion(string languageCode, string bibleVersion)
        {
            lock (this)
            {
                using (IndexWriter writer = OpenIndexWriter())
                {
                    try
                    {
                        if (writer != null)
                        {
                            // Removes every document with this language code and version,
                            // including any duplicates.
                            writer.DeleteDocuments(VersionQuery(languageCode, bibleVersion));
                            // Commit only after the internal save.
                            writer.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        if (writer != null)
                        {
                            writer.Rollback();
                        }
                        // Unlike SaveBibleVersion, a failure here rolls back and rethrows to the
                        // caller.
                        throw;
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Dispose();
                        }
                    }
                }
            }
        }

        public List<BibleVersion> FetchBibleVersions()
        {
            // Every entry, sorted by Name as a string, up to MAX_BIBLE_VERSIONS.
            Query query = new MatchAllDocsQuery();
            Sort sort = new Sort(new SortField("Name", SortFieldType.STRING));
            return FetchListInternal<BibleVersionEntity>(query, MAX_BIBLE_VERSIONS, sort).ConvertAll(BibleVersionEntityConverter.ToBibleVersion);
        }

        public List<BibleVersion> FetchBibleVersions(string languageCode)
        {
            // TermQuery compares the language code exactly, without analysis, so it must match the
            // indexed term character for character.
            Query query = new TermQuery(new Term("LanguageCode", languageCode));
            Sort sort = new Sort(new SortField("Name", SortFieldType.STRING));
            return FetchListInternal<BibleVersionEntity>(query, MAX_BIBLE_VERSIONS, sort).ConvertAll(BibleVersionEntityConverter.ToBibleVersion);
        }

        public BibleVersion? FetchBibleVersion(string languageCode, string bibleVersion)
        {
            BibleVersionEntity? entity = FetchBibleVersionInternal(languageCode, bibleVersion);
            if (entity == null)
            {
                return null;
            }
            return BibleVersionEntityConverter.ToBibleVersion(entity);
        }

        public long FetchUpdatedOn(string languageCode, string bibleVersion)
        {
            BibleVersionEntity? entity = FetchBibleVersionInternal(languageCode, bibleVersion);
            if (entity != null)
            {
                return entity.UpdatedOn;
            }
            // 0 stands for no installed entry, so any positive UpdatedOn compares as newer.
            return 0;
        }

        internal BibleVersionEntity? FetchBibleVersionInternal(String languageCode, String bibleVersion)
        {
            BooleanQuery query = VersionQuery(languageCode, bibleVersion);
            // Descending UpdatedOn with a limit of 1 returns the newest entry if duplicates exist;
            // FirstOrDefault gives null when there are none.
            Sort sort = new Sort(new SortField("UpdatedOn", SortFieldType.INT64, true));

            List<BibleVersionEntity> entities = FetchListInternal<BibleVersionEntity>(query, 1, sort);
            return entities.FirstOrDefault();
        }

        /// <summary>
        /// One language's entry for a version: the same version string may stand in several
        /// languages.
        /// </summary>
        private static BooleanQuery VersionQuery(string languageCode, string bibleVersion)
        {
            return new BooleanQuery
            {
                { new TermQuery(new Term("LanguageCode", languageCode)), Occur.MUST },
                { new TermQuery(new Term("Version", bibleVersion)), Occur.MUST }
            };
        }

        protected override string GetInfobaseName()
        {
            // A fixed name: every language shares this single catalogue index.
            return "bibleVersions";
        }

        protected override OpenMode GetOpenMode()
        {
            // CREATE_OR_APPEND keeps existing catalogue entries when a writer opens and creates
            // the index the first time.
            return OpenMode.CREATE_OR_APPEND;
        }
    }
}
