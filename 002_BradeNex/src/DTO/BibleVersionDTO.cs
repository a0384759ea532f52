/*
 * Describes one Bible version: language code, version, name, URL, file size and an UpdatedOn value
 * kept as a long.
 */
namespace BradeNex.DTO
{
    class BibleVersionDTO
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public long UpdatedOn { get; set; }
    }
}
