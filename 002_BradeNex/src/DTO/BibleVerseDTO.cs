/*
 * Holds one verse record with its revision, chapter, verse and last verse numbers, its verse ids
 * and its text.
 */
namespace BradeNex.DTO
{
    class BibleVerseDTO
    {
        public int Revision { get; set; }
        public int Chapter { get; set; }
        public int Verse { get; set; }
        public int LastVerse { get; set; }
        public List<int> VerseIds { get; set; } = new List<int>();
        public string Text { get; set; } = string.Empty;
    }
}
