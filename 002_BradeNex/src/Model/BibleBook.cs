/*
 * Plain data holder for a numbered book with its name and its list of chapters, which starts
 * empty.
 */
namespace BradeNex.Model;

public class BibleBook
{
#region Constructor

public BibleBook()
{
}
#endregion

#region properties
public int BookNumber { get; set; }
    public string BookName { get; set; } = string.Empty;
    public List<BibleChapter> Chapters { get; set; } = new();

#endregion
}
