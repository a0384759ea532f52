/*
 * Plain data for a set of cross-referenced locations, each entry giving a book, chapter and verse,
 * its reference text and its verses.
 */
namespace BradeNex.Model;

public class BibleCrossReference
{
#region Constructor

public BibleCrossReference()
{
}
#endregion

    #region properties
public List<BibleCrossReferenceChapter> Chapters { get; set; } = new();

#endregion

    #region Nested Class

/// <summary>
/// Nested, so outside code names it BibleCrossReference.BibleCrossReferenceChapter; its text and
/// verse list start empty rather than null.
/// </summary>
public class BibleCrossReferenceChapter
    {
#region Constructor

public BibleCrossReferenceChapter()
        {
        }
        #endregion

        #region properties
        public int BookNumber { get; set; }
        public int ChapterNumber { get; set; }
        public int VerseNumber { get; set; }
        public string ReferenceText { get; set; } = string.Empty;
        public List<BibleVerse> Verses { get; set; } = new();

#endregion
    }

#endregion
}
