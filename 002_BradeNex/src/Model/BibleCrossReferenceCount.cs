/*
 * Pairs a starting verse number with a count, as plain settable data.
 */
namespace BradeNex.Model;

public class BibleCrossReferenceCount
{
#region Constructor

public BibleCrossReferenceCount()
{
}
#endregion

    #region properties
public int StartingVerseNumber { get; set; }
    public int Count { get; set; }

#endregion
}
