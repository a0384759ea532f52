/*
 * Assigns a long ColorId to one verse number, as plain settable data.
 */
namespace BradeNex.Model;

public class BibleHighlight
{
#region Constructor

public BibleHighlight()
{
}
#endregion

    #region properties
public int VerseNumber { get; set; }
    public long ColorId { get; set; }

#endregion
}
