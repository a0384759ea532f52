namespace BradeNex.Utilities.Enums
{
    /// <summary>
    /// Names of the scripture index fields used in queries and sorts.
    /// </summary>
    public enum ScriptureAttribute
    {
        BookNumber,
        ChapterNumber,
        StartingVerseNumber,
        VerseText,
    }
}
