namespace BradeNex.Model.Entity.Converter
{
    /// <summary>
    /// Maps Bible highlights between the index records and the app model.
    /// </summary>
    internal class BibleHighlightEntityConverter
    {
        /// <summary>
        /// Convert a Bible Highlight Entity to a Bible Highlight
        /// </summary>
        /// <param name="entity">Bible Highlight Entity</param>
        /// <returns>Bible Highlight</returns>
        public static BibleHighlight ToBibleHighlight(BibleHighlightEntity entity)
        {
            var highlight = new BibleHighlight()
            {
                VerseNumber = entity.VerseNumber,
                ColorId = entity.ColorId
            };

            return highlight;
        }

        /// <summary>
        /// Convert a list of Bible Highlights to Bible Highlight entities
        /// </summary>
        /// <param name="bookNumber">Book Number</param>
        /// <param name="chapterNumber">Chapter Number</param>
        /// <param name="highlights">Bible Highlight list</param>
        /// <returns>Bible Highlight Entities</returns>
        public static List<BibleHighlightEntity> ToBibleHighlightEntityList(int bookNumber, int chapterNumber, List<BibleHighlight> highlights)
        {
            List<BibleHighlightEntity> entities = new List<BibleHighlightEntity>();

            // One record per highlight; an empty list gives no records.
            foreach (var highlight in highlights)
            {
                entities.Add(new BibleHighlightEntity()
                {
                    BookNumber = bookNumber,
                    ChapterNumber = chapterNumber,
                    VerseNumber = highlight.VerseNumber,
                    ColorId = highlight.ColorId
                });
            }

            return entities;
        }
    }
}
