/*
 * Plain data locating one verse by book, chapter and verse numbers, with a long Timestamp, the
 * book name and a Text string.
 */
namespace BradeNex.Model;

public class BibleBookmark
{
#region Constructor

public BibleBookmark()
{
}
#endregion

    #region properties
public int BookNumber { get; set; }
    public int ChapterNumber { get; set; }
    public int VerseNumber { get; set; }
    public long Timestamp { get; set; }
    public string BookName { get; set; } = string.Empty;
    public string Text { get; set; } = string.Empty;

#endregion
}
