/*
 * Immutable pairing of a book number with its display name for Bible navigation.
 */
namespace MHM.Model;

public class BibleNavBook
{
    public BibleNavBook(int bookNumber, string bookName)
    {
        BookNumber = bookNumber;
        BookName = bookName;
    }

    public int BookNumber { get; }
    public string BookName { get; }
}
