/*
 * Stores one sermon block's cross-references as a Lucene document: sermon id, block id and block
 * number, plus one int field named VerseIds for each verse id. SetDocument clears the list before
 * collecting every VerseIds field back into it, so a reused entity does not keep old ids.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class CrossReferenceEntity : BaseEntity
    {
        public long SermonId { get; set; }
        public long BlockId { get; set; }
        public int BlockNumber { get; set; }
        public List<int> VerseIds { get; set; } = new List<int>();

        public override Document GetDocument()
        {
            var doc = new Document();

            AddLongValue(doc, "SermonId", SermonId);
            AddLongValue(doc, "BlockId", BlockId);
            AddIntValue(doc, "BlockNumber", BlockNumber);
            // Repeating the field name adds one value per id; an empty list writes no VerseIds
            // field at all.
            foreach (var verseId in VerseIds)
                AddIntValue(doc, "VerseIds", verseId);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            SermonId = GetLongValue(document, "SermonId");
            BlockId = GetLongValue(document, "BlockId");
            BlockNumber = GetIntValue(document, "BlockNumber");
            VerseIds.Clear();
            var verseFields = document.GetFields("VerseIds");
            foreach (var field in verseFields)
            {
                var id = field.GetInt32Value();
                // Fields without an int value are skipped rather than read as 0.
                if (id.HasValue)
                    VerseIds.Add(id.Value);
            }
        }
    }
}
