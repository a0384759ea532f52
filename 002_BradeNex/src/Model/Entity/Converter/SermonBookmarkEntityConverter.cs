/*
 * Copies sermon bookmarks field by field between the public model and the Lucene entity in both
 * directions, using the same six fields each way. A bookmark taken to an entity and back keeps
 * DateCode, Title, BlockNumber, SegmentId, Text and Timestamp. A new property on either side must
 * therefore be added to both methods and to the entity's document code.
 */
namespace BradeNex.Model.Entity.Converter
{
    internal class SermonBookmarkEntityConverter
    {
        /// <summary>
        /// Convert between SermonBookmark and SermonBookmark Entity
        /// </summary>
        /// <param name="entity">SermonBookmark Entity</param>
        /// <returns>SermonBookmark</returns>
        public static SermonBookmark ToSermonBookmark(SermonBookmarkEntity entity)
        {
            var bookmark = new SermonBookmark()
            {
                DateCode = entity.DateCode,
                Title = entity.Title,
                BlockNumber = entity.BlockNumber,
                SegmentId = entity.SegmentId,
                Text = entity.Text,
                Timestamp = entity.Timestamp
            };

            return bookmark;
        }

        /// <summary>
        /// Convert between SermonBookmark and SermonBookmark Entity
        /// </summary>
        /// <param name="bookmark">SermonBookmark</param>
        /// <returns>SermonBookmark Entity</returns>
        public static SermonBookmarkEntity ToSermonBookmarkEntity(SermonBookmark bookmark)
        {
            // The string properties are shared, not duplicated, which is fine because .NET strings
            // are immutable.
            var entity = new SermonBookmarkEntity()
            {
                DateCode = bookmark.DateCode,
                Title = bookmark.Title,
                BlockNumber = bookmark.BlockNumber,
                SegmentId = bookmark.SegmentId,
                Text = bookmark.Text,
                Timestamp = bookmark.Timestamp
            };

            return entity;
        }
    }
}
