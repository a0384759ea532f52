namespace BradeNex.DTO
{
    /// <summary>
    /// Bible version listed in a language manifest, with its download location and build date.
    /// </summary>
    class BibleManifestDTO
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public long BuildDate { get; set; }
    }
}
