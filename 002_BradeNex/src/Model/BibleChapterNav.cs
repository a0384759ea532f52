/*
 * Points at one chapter by book and chapter number; both default to zero.
 */
namespace BradeNex.Model;

public class BibleChapterNav
{
#region Constructor

public BibleChapterNav()
{
}
#endregion

    #region properties
public int BookNumber { get; set; }
    public int ChapterNumber { get; set; }

#endregion
}
