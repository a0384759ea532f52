/*
 * Turns one ScriptureEntity, a verse or verse range with its book and chapter, into smaller
 * models: a book, a chapter, a verse, a scripture hit or a cross-reference chapter entry. Each
 * method copies only the fields its model has, so one entity read from the index can be projected
 * several ways. Only the cross-reference conversion derives a value, asking CrossReferenceHelper
 * to build the reference text from the book name, chapter and whole entity.
 */
namespace BradeNex.Model.Entity.Converter
{
    using BradeNex.Utilities;

    internal class ScriptureEntityConverter
    {
        /// <summary>
        /// Convert a Lucene Entity to the normal Bible Book model
        /// </summary>
        /// <param name="entity">Lucene Entity</param>
        /// <returns>Bible Book</returns>
        public static BibleBook ToBibleBook(ScriptureEntity entity)
        {
            var book = new BibleBook()
            {
                BookNumber = entity.BookNumber,
                BookName = entity.BookName
            };

            return book;
        }

        /// <summary>
        /// Convert a Lucene Entity to the normal Bible Chapter model
        /// </summary>
        /// <param name="entity">Lucene Entity</param>
        /// <returns>Bible Chapter</returns>
        public static BibleChapter ToBibleChapter(ScriptureEntity entity)
        {
            var chapter = new BibleChapter()
            {
                ChapterNumber = entity.ChapterNumber
            };

            return chapter;
        }

        /// <summary>
        /// Convert a Lucene Entity to the normal Bible Verse model
        /// </summary>
        /// <param name="entity">Lucene Entity</param>
        /// <returns>Bible Verse</returns>
        public static BibleVerse ToBibleVerse(ScriptureEntity entity)
        {
            var verse = new BibleVerse()
            {

                StartingVerseNumber = entity.StartingVerseNumber,
                EndingVerseNumber = entity.EndingVerseNumber,
                VerseText = entity.VerseText,
                VerseIds = new List<int>(entity.VerseIds)
            };

            return verse;
        }

        public static Scripture ToScripture(ScriptureEntity entity)
        {
            // ScriptureEntity neither writes nor reads ReferenceText in its Lucene document, so
            // the value copied here is only what was set on the entity in memory.
            var scripture = new Scripture()
            {
                BookNumber = entity.BookNumber,
                BookName = entity.BookName,
                VerseText = entity.VerseText,
                StartingVerseNumber = entity.StartingVerseNumber,
                EndingVerseNumber = entity.EndingVerseNumber,
                ChapterNumber = entity.ChapterNumber,
                ReferenceText = entity.ReferenceText
            };

            return scripture;
        }

        public static BibleCrossReference.BibleCrossReferenceChapter ToBibleCrossReferenceChapter(ScriptureEntity entity)
        {
            var chapter = new BibleCrossReference.BibleCrossReferenceChapter()
            {
                BookNumber = entity.BookNumber,
                ChapterNumber = entity.ChapterNumber,
                VerseNumber = entity.StartingVerseNumber,
                ReferenceText = CrossReferenceHelper.BuildScriptureReference(entity.BookName, entity.ChapterNumber, entity)
            };

            return chapter;
        }
    }
}
