namespace BradeNex.DTO
{
    /// <summary>
    /// Sermon set listed in a language manifest, with its download location and build date.
    /// </summary>
    class MessageManifestDTO
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public long BuildDate { get; set; }
    }
}
