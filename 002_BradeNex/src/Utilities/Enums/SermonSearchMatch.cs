/*
 * Names the two ways a sermon search query can match.
 */
namespace BradeNex.Utilities.Enums
{
    public enum SermonSearchMatch
    {
        AllWords,
        ExactPhrase,
    }
}
