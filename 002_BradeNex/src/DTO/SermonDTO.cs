/*
 * Holds one sermon as read from a sermons/{id}.json data file. The update server lists Id with
 * Revision for each language, and it turns Blocks into quote documents and cross-reference index
 * documents.
 */
namespace BradeNex.DTO
{
    /// <summary>
    /// Downloaded sermon with its header fields and its blocks.
    /// </summary>
    class SermonDTO
    {
        public long Id { get; set; }
        public string LanguageCode { get; set; } = string.Empty;
        public string DateCode { get; set; } = string.Empty;
        public string SortDate { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
        public int Revision { get; set; }
        public long UpdatedOn { get; set; }
        public List<SermonBlockDTO> Blocks { get; set; } = new List<SermonBlockDTO>();
    }
}
