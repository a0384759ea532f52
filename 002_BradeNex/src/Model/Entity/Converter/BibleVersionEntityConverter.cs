namespace BradeNex.Model.Entity.Converter
{
    /// <summary>
    /// Builds the Bible version model from its index record.
    /// </summary>
    internal class BibleVersionEntityConverter
    {
        /// <summary>
        /// Convert a Lucene Bible Version Entity to the normal Bible Version object
        /// </summary>
        /// <param name="entity">Bible Version Entity</param>
        /// <returns>Bible Version</returns>
        public static BibleVersion ToBibleVersion(BibleVersionEntity entity)
        {
            var version = new BibleVersion()
            {
                LanguageCode = entity.LanguageCode,
                Name = entity.Name,
                Version = entity.Version
            };

            return version;
        }
    }
}
