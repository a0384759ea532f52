/*
 * Keeps a local index of languages that is refreshed from the server's language list and queried
 * by code or id. UpdateLanguages downloads the JSON list and, while holding a lock on the
 * singleton, reads the stored entries keyed by code and passes both to SaveLanguages.
 * SaveLanguages adds unknown codes and replaces entries whose incoming UpdatedOn is later, all in
 * one writer session that is committed at the end or rolled back. SetInstalled rewrites one stored
 * entry with its Installed flag changed, under the same lock. Reads go through BaseService's
 * FindOneInternal and FetchListInternal.
 */
using J2N;
using Lucene.Net.Index;
using Lucene.Net.Search;
using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model;
using BradeNex.Model.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BradeNex.Service
{
    public class LanguageService : BaseService
    {
        /// <summary>
        /// Hit limit for FetchAllLanguagesInternal, so a full listing returns at most 200 entries
        /// sorted by name.
        /// </summary>
        private static readonly int MAX_LANGUAGES = 200;

        /// <summary>
        /// Created eagerly, and the constructor is private, so every caller shares this one
        /// instance and its lock.
        /// </summary>
        private static LanguageService instance = new LanguageService();
        public static LanguageService Instance { get => instance; }
        private LanguageService() { }

        public async Task UpdateLanguages()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var data = await client.GetStringAsync(PlatformService.GetLanguagesURL());
                    // Locking the singleton keeps the read of stored entries and the writes below
                    // from interleaving with SetInstalled.
                    lock (this)
                    {
                        var existingLanguages = new Dictionary<string, LanguageEntity>();
                        // Dictionary.Add throws if two stored entries share a code; the outer
                        // catch then logs it and nothing is saved.
                        FetchAllLanguagesInternal().ForEach(l => existingLanguages.Add(l.Code, l));

                        // Now deserialize the JSON response
                        LanguagesDTO? languagesDto = JsonConvert.DeserializeObject<LanguagesDTO>(data);
                        // A body that deserializes to null leaves the index unchanged.
                        if (languagesDto == null)
                        {
                            return;
                        }
                        SaveLanguages(existingLanguages, languagesDto);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error($"UpdateLanguages: {ex}", ex);
            }
        }

        /// <summary>
        /// Expects existingLanguages to be keyed by code as built in UpdateLanguages; exceptions
        /// are rethrown after rollback, so the caller's catch logs them.
        /// </summary>
        private void SaveLanguages(Dictionary<string, LanguageEntity> existingLanguages, LanguagesDTO languagesDto)
        {
            using IndexWriter? writer = OpenIndexWriter();
            if (writer == null)
            {
                return;
            }
            try
            {
                foreach (LanguageDTO language in languagesDto.Languages)
                {
                    if (existingLanguages.ContainsKey(language.Code))
                    {
                        LanguageEntity existingLanguage = existingLanguages[language.Code];
                        // Only a strictly later UpdatedOn replaces the entry: stored 5 and
                        // incoming 5 is skipped, incoming 6 is written.
                        if (language.UpdatedOn > existingLanguage.UpdatedOn)
                        {
                            // Update if the incoming is newer
                            LanguageEntity newLanguageEntity = LanguageDTOConverter.ToLanguageEntity(language);
                            Term updateTerm = new Term("Code", language.Code);
                            // UpdateDocument deletes every document whose Code term matches and
                            // adds the new one in a single step, so no duplicate is left behind.
                            writer.UpdateDocument(updateTerm, newLanguageEntity.GetDocument());
                        }
                    }
                    else
                    {
                        LanguageEntity newLanguageEntity = LanguageDTOConverter.ToLanguageEntity(language);
                        writer.AddDocument(newLanguageEntity.GetDocument());
                        writer.Flush(triggerMerge: false, applyAllDeletes: false);
                    }
                }
                // One commit at the end makes every add and update from this list visible
                // together.
                writer.Commit();
            }
            catch (Exception) when (writer != null)
            {
                // Rollback discards everything written since the last commit, so a failing list
                // leaves the stored entries as they were.
                writer.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Unknown codes and a missing writer are silently ignored, and errors are only logged, so
        /// callers cannot tell whether the flag changed.
        /// </summary>
        public void SetInstalled(string languageCode, bool isInstalled = true)
        {
            try
            {
                lock (this)
                {
                    LanguageEntity? language = _FindByCode(languageCode);
                    if (language != null)
                    {
                        using IndexWriter? writer = OpenIndexWriter();
                        if (writer == null)
                        {
                            return;
                        }
                        // The whole stored entry is written back with only Installed changed.
                        language.Installed = isInstalled;
                        Term updateTerm = new Term("Code", language.Code);
                        writer.UpdateDocument(updateTerm, language.GetDocument());
                        writer.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error($"SetInstalled(\"{languageCode}\", {isInstalled}): {ex}", ex);
            }
        }

        public List<Language> FetchAllLanguages()
        {
            List<LanguageEntity> languages = FetchAllLanguagesInternal();
            return languages.ConvertAll(LanguageEntityConverter.ToLanguage);
        }

        internal List<LanguageEntity> FetchAllLanguagesInternal()
        {
            Query query = new MatchAllDocsQuery();
            // Sorted by the Name field as a string.
            Sort sort = new Sort(new SortField("Name", SortFieldType.STRING));

            return FetchListInternal<LanguageEntity>(query, MAX_LANGUAGES, sort);
        }

        public List<Language> FetchInstalledLanguages()
        {
            // Filtering happens in memory after the capped, sorted fetch.
            return FetchAllLanguages().Where(l => l.Installed).ToList();
        }

        public Language? FindById(long languageId)
        {
            LanguageEntity? languageEntity = _FindById(languageId);
            if (languageEntity != null)
            {
                return LanguageEntityConverter.ToLanguage(languageEntity);
            }
            return null;
        }

        public Language? FindByCode(string languageCode)
        {
            LanguageEntity? languageEntity = _FindByCode(languageCode);
            if (languageEntity != null)
            {
                return LanguageEntityConverter.ToLanguage(languageEntity);
            }
            return null;
        }

        #region Abstract overrides

        private LanguageEntity? _FindById(long languageId)
        {
            // An inclusive range from languageId to languageId matches exactly that numeric Id.
            Query query = NumericRangeQuery.NewInt64Range("Id", languageId, languageId, true, true);
            return FindOneInternal<LanguageEntity>(query);
        }

        private LanguageEntity? _FindByCode(string languageCode)
        {
            // TermQuery matches the stored Code exactly, without analysis.
            Query query = new TermQuery(new Term("Code", languageCode));
            return FindOneInternal<LanguageEntity>(query);
        }

        /// <summary>
        /// Name of the index this service reads and writes.
        /// </summary>
        protected override string GetInfobaseName()
        {
            return "languages";
        }

        protected override OpenMode GetOpenMode()
        {
            // CREATE_OR_APPEND opens the existing index or creates an empty one if none exists.
            return OpenMode.CREATE_OR_APPEND;
        }

        #endregion
    }
}
