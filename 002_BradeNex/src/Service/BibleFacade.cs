/*
 * Builds a BibleService from the version and its update stamp, looked up by language and version.
 */
namespace BradeNex.Service
{
    public class BibleFacade
    {
        public static BibleService? GetBibleService(string languageCode, string bibleVersion)
        {
            var updatedOn = BibleVersionService.Instance.FetchUpdatedOn(languageCode, bibleVersion);
            return new BibleService(bibleVersion, updatedOn);
        }
    }
} /* end of namespace */
