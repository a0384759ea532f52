namespace BradeNex.DTO
{
    /// <summary>
    /// Downloaded sermon set record for one language, with its update time.
    /// </summary>
    class MessageDTO
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public long UpdatedOn { get; set; }
    }
}
