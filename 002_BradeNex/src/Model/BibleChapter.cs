/*
 * Plain data for a numbered chapter with its verses and links to the previous and next chapter;
 * both links start as non-null BibleChapterNav objects with zero numbers.
 */
namespace BradeNex.Model;

public class BibleChapter
{
#region Constructor

public BibleChapter()
{
}
#endregion

    #region properties
public int ChapterNumber { get; set; }
    public BibleChapterNav PreviousChapter { get; set; } = new();
    public BibleChapterNav NextChapter { get; set; } = new();
    public List<BibleVerse> Verses { get; set; } = new();

#endregion
}
