/*
 * Carries one Bible book's number, name and its list of verse records.
 */
namespace BradeNex.DTO
{
    class BibleBookDTO
    {
        public int BookNum { get; set; }
        public string BookName { get; set; } = string.Empty;
        public List<BibleVerseDTO> Verses { get; set; } = new List<BibleVerseDTO>();

    }
}
