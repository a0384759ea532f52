/*
 * Writes a message's language code and name as exact-match string fields and UpdatedOn as a long
 * field in a Lucene document. SetDocument reads all three back by the same names, so the names
 * must match in both methods.
 */
using Lucene.Net.Documents;

namespace BradeNex.Model.Entity
{
    internal class MessageEntity : BaseEntity
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public long UpdatedOn { get; set; }

        public override Document GetDocument()
        {
            Document doc = new Document();


            AddStringValue(doc, "LanguageCode", LanguageCode);
            AddStringValue(doc, "Name", Name);
            AddLongValue(doc, "UpdatedOn", UpdatedOn);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            LanguageCode = GetStringValue(document, "LanguageCode");
            Name = GetStringValue(document, "Name");
            UpdatedOn = GetLongValue(document, "UpdatedOn");
        }
    }
}
