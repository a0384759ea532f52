/*
 * Builds models from one QuoteEntity, which holds a sermon's metadata and one block's text
 * together. ToQuote copies both parts, ToSermon copies only the sermon part, and ToSermonBlock
 * copies only the block part. ToSermonRevision keeps just the sermon id and its revision. One
 * indexed block can therefore be read once and projected into any of these shapes.
 */
namespace BradeNex.Model.Entity.Converter
{
    internal class QuoteEntityConverter
    {
        public static Quote ToQuote(QuoteEntity entity)
        {
            var quote = new Quote()
            {
                SermonId = entity.SermonId,
                LanguageCode = entity.LanguageCode,
                DateCode = entity.DateCode,
                SortDate = entity.SortDate,
                Title = entity.Title,
                Location = entity.Location,
                Date = entity.Date,
                BlockId = entity.BlockId,
                BlockNumber = entity.BlockNumber,
                BlockText = entity.BlockText
            };
            return quote;
        }

        public static Sermon ToSermon(QuoteEntity entity)
        {
            // The entity's SermonId becomes the sermon's Id here. SearchDate, BlockIdString,
            // BlockRevision and UpdatedOn are carried into none of the four models.
            var sermon = new Sermon()
            {
                Id = entity.SermonId,
                LanguageCode = entity.LanguageCode,
                DateCode = entity.DateCode,
                SortDate = entity.SortDate,
                Title = entity.Title,
                Location = entity.Location,
                Date = entity.Date
            };
            return sermon;
        }

        public static SermonBlock ToSermonBlock(QuoteEntity entity)
        {
            var block = new SermonBlock()
            {
                BlockId = entity.BlockId,
                BlockNumber = entity.BlockNumber,
                BlockText = entity.BlockText
            };
            return block;
        }

        public static SermonRevision ToSermonRevision(QuoteEntity entity)
        {
            var revision = new SermonRevision()
            {
                SermonId = entity.SermonId,
                Revision = entity.Revision
            };
            return revision;
        }
    }
}
