/*
 * Pairs a book number and a chapter number with a count, as plain settable data.
 */
namespace BradeNex.Model;

public class BibleVerseCount
{
#region Constructor

public BibleVerseCount()
{
}
#endregion

    #region properties
public int BookNumber { get; set; }
    public int ChapterNumber { get; set; }
    public int Count { get; set; }

#endregion
}
