/*
 * One scripture reference: book and chapter numbers, a verse range from starting to ending number,
 * reference text, book name, verse ids and verse text. Its strings and list start empty.
 */
namespace BradeNex.Model;

public class Scripture
{
#region Constructor

public Scripture()
{
}
#endregion

    #region properties
public int BookNumber { get; set; }
    public int ChapterNumber { get; set; }
    public int StartingVerseNumber { get; set; }
    public int EndingVerseNumber { get; set; }
    public string ReferenceText { get; set; } = string.Empty;
    public string BookName { get; set; } = string.Empty;
    public List<int> VerseIds { get; set; } = new();

    public string VerseText { get; set; } = string.Empty;

#endregion
}
