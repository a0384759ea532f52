/*
 * Maps a language record to a Lucene document and back, storing the two booleans as int fields
 * holding 1 or 0. When reading, only an exact 1 counts as true, so a stored field with no int
 * value, which GetIntValue turns into 0, reads as false. LanguageFillColor is neither written nor
 * read and exists only in memory.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class LanguageEntity : BaseEntity
    {
        public long Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public bool RTL { get; set; }
        public long UpdatedOn { get; set; }
        public bool Installed { get; set; }
        public string LanguageFillColor { get; set; } = string.Empty;

        public override Document GetDocument()
        {
            Document doc = new Lucene.Net.Documents.Document();

            AddLongValue(doc, "Id", Id);
            AddStringValue(doc, "Code", Code);
            AddStringValue(doc, "Name", Name);
            // Example: RTL true is stored as 1 and reads back as true, while false is stored as 0
            // and reads back as false.
            AddIntValue(doc, "RTL", RTL ? 1 : 0);
            AddLongValue(doc, "UpdatedOn", UpdatedOn);
            AddIntValue(doc, "Installed", Installed ? 1 : 0);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            Id = GetLongValue(document, "Id");
            Code = GetStringValue(document, "Code");
            Name = GetStringValue(document, "Name");
            RTL = GetIntValue(document, "RTL") == 1;
            UpdatedOn = GetLongValue(document, "UpdatedOn");
            Installed = GetIntValue(document, "Installed") == 1;
        }
    }
}
