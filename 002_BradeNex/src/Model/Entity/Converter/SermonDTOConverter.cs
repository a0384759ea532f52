/*
 * Flattens one sermon into one QuoteEntity per block, repeating the sermon's metadata on every
 * entry so each block can be indexed and found on its own.
 */
using BradeNex.DTO;

namespace BradeNex.Model.Entity.Converter
{
    class SermonDTOConverter
    {
        public static List<QuoteEntity> ToQuoteEntityList(SermonDTO sermon)
        {
            var list = new List<QuoteEntity>();
            // A sermon with no blocks yields an empty list.
            foreach (var block in sermon.Blocks)
            {
                QuoteEntity quote = new QuoteEntity()
                {
                    SermonId = sermon.Id,
                    LanguageCode = sermon.LanguageCode,
                    DateCode = sermon.DateCode,
                    SortDate = sermon.SortDate,
                    Title = sermon.Title,
                    Location = sermon.Location,
                    Date = sermon.Date,
                    Revision = sermon.Revision,
                    UpdatedOn = sermon.UpdatedOn,

                    BlockIdString = block.BlockId.ToString(),
                    BlockId = block.BlockId,
                    BlockNumber = block.BlockNum,
                    BlockRevision = block.Revision,
                    BlockText = block.Text
                };
                list.Add(quote);
            }
            return list;
        }
    }
}
