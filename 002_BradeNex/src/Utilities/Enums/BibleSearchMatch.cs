/*
 * Names the two ways a Bible search query can match.
 */
namespace BradeNex.Utilities.Enums
{
    public enum BibleSearchMatch
    {
        AllWords,
        ExactPhrase,
    }
}
