/*
 * Immutable holder of one chapter number for Bible navigation.
 */
namespace MHM.Model;

public class BibleNavChapter
{
    public BibleNavChapter(int chapterNumber)
    {
        ChapterNumber = chapterNumber;
    }

    public int ChapterNumber { get; }
}
