/*
 * Names the Bible search scopes: whole Bible, Old Testament, New Testament.
 */
namespace BradeNex.Utilities.Enums
{
    public enum BibleSearchFilter
    {
        Bible,
        OldTestament,
        NewTestament,
    }
}
