/*
 * Saves only the cross-reference revision number to a Lucene document. URL is neither written nor
 * read back, so SetDocument leaves its in-memory value as it was.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class CrossReferenceRevisionEntity : BaseEntity
    {
        public int Revision { get; set; }
        public string URL { get; set; } = string.Empty;

        public override Document GetDocument()
        {
            var doc = new Document();

            AddIntValue(doc, "Revision", Revision);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            Revision = GetIntValue(document, "Revision");
        }
    }
}
