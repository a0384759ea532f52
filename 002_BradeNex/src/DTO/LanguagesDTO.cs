/*
 * Wraps an array of language records, each with an id, code, name, RTL flag and UpdatedOn value.
 */
namespace BradeNex.DTO
{
    class LanguagesDTO
    {
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        public LanguageDTO[] Languages { get; set; } = [];
    }

    class LanguageDTO
    {
        public long Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public bool RTL { get; set; }
        public long UpdatedOn { get; set; }
    }
}
