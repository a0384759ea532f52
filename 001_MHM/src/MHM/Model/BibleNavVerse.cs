/*
 * Immutable holder of one verse number for Bible navigation.
 */
namespace MHM.Model;

public class BibleNavVerse
{
    public BibleNavVerse(int verseNumber)
    {
        VerseNumber = verseNumber;
    }

    public int VerseNumber { get; }
}
