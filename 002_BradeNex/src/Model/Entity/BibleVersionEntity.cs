/*
 * Persists a Bible version's language code, version and name as exact-match string fields and
 * UpdatedOn as a long field in a Lucene document. SetDocument restores all four by the same names.
 * Unlike BibleVersionDTO, this entity keeps no URL or file size.
 */
using Lucene.Net.Documents;

namespace BradeNex.Model.Entity
{
    internal class BibleVersionEntity : BaseEntity
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public long UpdatedOn { get; set; }

        public override Document GetDocument()
        {
            Document doc = new Document();


            AddStringValue(doc, "LanguageCode", LanguageCode);
            AddStringValue(doc, "Version", Version);
            AddStringValue(doc, "Name", Name);
            AddLongValue(doc, "UpdatedOn", UpdatedOn);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            LanguageCode = GetStringValue(document, "LanguageCode");
            Version = GetStringValue(document, "Version");
            Name = GetStringValue(document, "Name");
            UpdatedOn = GetLongValue(document, "UpdatedOn");
        }
    }
}
