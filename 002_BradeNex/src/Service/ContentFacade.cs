/*
 * Builds the per-language content listing by joining installed languages, messages and Bible
 * versions on language code. Languages and versions are sorted by Name first, so the Contents
 * entries and each BibleVersions list come out in name order.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace BradeNex.Service
{
    public class ContentFacade
    {
        public List<Contents> FetchContents()
        {
            List<Language> languages = LanguageService.Instance.FetchInstalledLanguages();
            languages.Sort((x, y) => String.Compare(x.Name, y.Name));

            // List installed messages to be cross referenced with the languages.
            List<Message> messages = MessageService.Instance.FetchMessages();

            // List installed bible version languages.
            List<BibleVersion> bibleVersions = BibleVersionService.Instance.FetchBibleVersions();
            bibleVersions.Sort((x, y) => String.Compare(x.Name, y.Name));

            List<Contents> contentList = new List<Contents>();

            languages.ForEach(language =>
            {
                Contents contents = new Contents();
                contents.Language = language;

                // A language without a message is left out of the result entirely, even if it has
                // Bible versions; the first message with a matching code is used.
                Message? message = messages.Find(m => m.LanguageCode == language.Code);
                if (message != null)
                {
                    contents.Message = message;

                    // Add the language's Bible versions to the contents.
                    bibleVersions.ForEach(version =>
                    {
                        // A language with a message but no versions still appears, with an empty
                        // version list.
                        if (version.LanguageCode == language.Code)
                        {
                            contents.BibleVersions.Add(version);
                        }
                    });
                    contentList.Add(contents);
                }
            });

            return contentList;
        }
    }
}
