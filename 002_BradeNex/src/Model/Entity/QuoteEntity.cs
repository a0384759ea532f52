/*
 * Holds one sermon block together with its sermon's metadata as a single Lucene document, so a hit
 * on the block returns the sermon details with it. Codes and ids meant for exact lookup are string
 * or numeric fields. Title, Location, Date, BlockText and SearchDate are analyzed text fields for
 * full-text search. SetDocument reads every field back by the same name.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class QuoteEntity : BaseEntity
    {
        public long SermonId { get; set; }
        public string LanguageCode { get; set; } = string.Empty;
        public string DateCode { get; set; } = string.Empty;
        public string SearchDate { get; set; } = string.Empty;
        public string SortDate { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;

        public string BlockIdString { get; set; } = string.Empty;
        public long BlockId { get; set; }
        public int BlockNumber { get; set; }
        public int Revision { get; set; }
        public int BlockRevision { get; set; }
        public long UpdatedOn { get; set; }
        public string BlockText { get; set; } = string.Empty;

        public override Document GetDocument()
        {
            Document doc = new Document();

            AddLongValue(doc, "SermonId", SermonId);
            AddStringValue(doc, "LanguageCode", LanguageCode);
            AddStringValue(doc, "DateCode", DateCode);
            AddStringValue(doc, "SortDate", SortDate);
            // SearchDate is derived here, not taken from the property: DateCode with every hyphen
            // removed, so "1960-09-04" is written as "19600904".
            AddTextValue(doc, "SearchDate", DateCode.Replace("-", ""));
            AddTextValue(doc, "Title", Title);
            AddTextValue(doc, "Location", Location);
            AddTextValue(doc, "Date", Date);

            AddStringValue(doc, "BlockIdString", BlockIdString);
            AddLongValue(doc, "BlockId", BlockId);
            AddIntValue(doc, "BlockNumber", BlockNumber);
            AddIntValue(doc, "Revision", Revision);
            AddIntValue(doc, "BlockRevision", BlockRevision);
            AddLongValue(doc, "UpdatedOn", UpdatedOn);
            AddTextValue(doc, "BlockText", BlockText);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            SermonId = GetLongValue(document, "SermonId");
            LanguageCode = GetStringValue(document, "LanguageCode");
            DateCode = GetStringValue(document, "DateCode");
            // Reads back the hyphen-free form written above, so after a round trip SearchDate
            // differs from DateCode.
            SearchDate = GetStringValue(document, "SearchDate");
            SortDate = GetStringValue(document, "SortDate");
            // Text fields are stored, so Get returns their original text, not the analyzed tokens.
            Title = GetStringValue(document, "Title");
            Location = GetStringValue(document, "Location");
            Date = GetStringValue(document, "Date");
            BlockIdString = GetStringValue(document, "BlockIdString");
            BlockId = GetLongValue(document, "BlockId");
            BlockNumber = GetIntValue(document, "BlockNumber");
            Revision = GetIntValue(document, "Revision");
            BlockRevision = GetIntValue(document, "BlockRevision");
            UpdatedOn = GetLongValue(document, "UpdatedOn");
            BlockText = GetStringValue(document, "BlockText");
        }
    }
}
