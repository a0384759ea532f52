/*
 * Holds a verse span from a starting to an ending number, with its text and a list of integer
 * verse ids.
 */
namespace BradeNex.Model;

public class BibleVerse
{
#region Constructor

public BibleVerse()
{
}
#endregion

    #region properties
public int StartingVerseNumber { get; set; }
    public int EndingVerseNumber { get; set; }
    public string VerseText { get; set; } = string.Empty;
    public List<int> VerseIds { get; set; } = new();

#endregion
}
