/*
 * Pairs a book number with a count, as plain settable data.
 */
namespace BradeNex.Model;

public class BibleChapterCount
{
#region Constructor

public BibleChapterCount()
{
}
#endregion

    #region properties
public int BookNumber { get; set; }
    public int Count { get; set; }

#endregion
}
