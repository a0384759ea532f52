/*
 * Stores one message record per language code in the "messages" index. SaveMessage adds a record
 * for a new code, or replaces the stored one only when the incoming UpdatedOn is later;
 * DeleteMessage removes every record for a code. Both writes run under a lock on the singleton,
 * while reads use BaseService queries. InstallService calls SaveMessage after a message index
 * download and DeleteMessage on uninstall.
 */
using Lucene.Net.Index;
using Lucene.Net.Search;
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;

namespace BradeNex.Service
{
    public class MessageService : BaseService
    {
        /// <summary>
        /// Hit limit for FetchMessages.
        /// </summary>
        private static readonly int MAX_MESSAGES = 200;

        private static MessageService instance = new MessageService();
        public static MessageService Instance { get => instance; }
        private MessageService() { }

        internal void SaveMessage(MessageEntity message)
        {
            lock (this)
            {
                // The existing record is read before the writer opens, and the result decides
                // between add and update.
                MessageEntity? existingEntity = _FindByCode(message.LanguageCode);
                using IndexWriter? writer = OpenIndexWriter();
                // Without a writer nothing is saved and nothing is reported.
                if (writer == null)
                {
                    return;
                }
                try
                {
                    if (existingEntity == null)
                    {
                        writer.AddDocument(message.GetDocument());
                        writer.Commit();
                    }
                    else if (existingEntity.UpdatedOn < message.UpdatedOn)
                    {
						// Update if the incoming is newer
                        Term updateTerm = new Term("LanguageCode", message.LanguageCode);
                        // UpdateDocument replaces every record with this LanguageCode: stored
                        // UpdatedOn 10 and incoming 10 leaves it as is, incoming 11 replaces it.
                        writer.UpdateDocument(updateTerm, message.GetDocument());
                        writer.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, not rethrown, so InstallMessageIndex still returns true
                    // when saving fails.
                    logger.Error($"SaveMessage(\"{message.LanguageCode}\"): {ex}", ex);
                }
            }
        }

        /// <summary>
        /// Runs delete, then commit, inside one lock. A failed delete is rolled back and rethrown.
        /// </summary>
        internal void DeleteMessage(string languageCode)
        {
            lock (this)
            {
                using var writer = OpenIndexWriter();
                try
                {
                    if (writer is not null)
                    {
                        var query = new Term("LanguageCode", languageCode);
                        // Removes every record with this code; a code with no record is not an
                        // error.
                        writer.DeleteDocuments(query);
                        writer.Commit();
                    }
                }
                catch (Exception)
                {
                    // Rollback discards the uncommitted delete, and the rethrow lets
                    // UninstallLanguage catch it and return false.
                    if (writer is not null) writer.Rollback();
                    throw;
                }
                finally
                {
                    if (writer is not null)
                    {
                        writer.Dispose();
                    }
                }
            }
        }

        public List<Message> FetchMessages()
        {
            Query query = new MatchAllDocsQuery();
            Sort sort = new Sort(new SortField("Name", SortFieldType.STRING));

            // Sorted by the Name field as a string, capped at MAX_MESSAGES.
            return FetchListInternal<MessageEntity>(query, MAX_MESSAGES, sort)
                .ConvertAll(MessageEntityConverter.ToMessage);
        }

        public Message? FindByCode(string languageCode)
        {
            MessageEntity? messageEntity = _FindByCode(languageCode);
            if (messageEntity == null)
            {
                return null;
            }
            return MessageEntityConverter.ToMessage(messageEntity);
        }

        private MessageEntity? _FindByCode(string languageCode)
        {
            // Exact, unanalyzed match on LanguageCode.
            Query query = new TermQuery(new Term("LanguageCode", languageCode));
            return FindOneInternal<MessageEntity>(query);
        }

        #region Abstract overrides

        protected override string GetInfobaseName()
        {
            return "messages";
        }

        protected override OpenMode GetOpenMode()
        {
            return OpenMode.CREATE_OR_APPEND;
        }

        #endregion
    }
}
