/*
 * Stores a sermon id with its revision number as numeric fields of a Lucene document and reads
 * both back. QuoteEntityConverter.ToSermonRevision fills the matching model.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class SermonRevisionEntity : BaseEntity
    {
        public long SermonId { get; set; }
        public int Revision { get; set; }

        public override Document GetDocument()
        {
            var doc = new Document();

            AddLongValue(doc, "SermonId", SermonId);
            AddIntValue(doc, "Revision", Revision);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            SermonId = GetLongValue(document, "SermonId");
            Revision = GetIntValue(document, "Revision");
        }
    }
}
