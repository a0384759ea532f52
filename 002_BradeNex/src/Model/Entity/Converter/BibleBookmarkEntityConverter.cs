namespace BradeNex.Model.Entity.Converter
{
    /// <summary>
    /// Maps Bible bookmarks between the index record and the app model, copying every field one to
    /// one.
    /// </summary>
    internal class BibleBookmarkEntityConverter
    {
        /// <summary>
        /// Convert a Lucene Bible Bookmark entity to the normal Bible Bookmark model
        /// </summary>
        /// <param name="entity">Lucene Entity</param>
        /// <returns>Bible Bookmark</returns>
        public static BibleBookmark ToBibleBookmark(BibleBookmarkEntity entity)
        {
            var bookmark = new BibleBookmark()
            {
                BookName = entity.BookName,
                BookNumber = entity.BookNumber,
                ChapterNumber = entity.ChapterNumber,
                VerseNumber = entity.VerseNumber,
                Text = entity.Text,
                Timestamp = entity.Timestamp
            };

            return bookmark;
        }
        /// <summary>
        /// Convert a Bible Bookmark to the Lucene Entity
        /// </summary>
        /// <param name="bookmark">Bible Bookmark</param>
        /// <returns>Bible Bookmark Entity</returns>
        public static BibleBookmarkEntity ToBibleBookmarkEntity(BibleBookmark bookmark)
        {
            var entity = new BibleBookmarkEntity()
            {
                BookName = bookmark.BookName,
                BookNumber = bookmark.BookNumber,
                ChapterNumber = bookmark.ChapterNumber,
                VerseNumber = bookmark.VerseNumber,
                Text = bookmark.Text,
                Timestamp = bookmark.Timestamp
            };

            return entity;
        }
    }
}
