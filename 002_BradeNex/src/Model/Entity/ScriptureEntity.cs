/*
 * Stores one verse or verse range as a Lucene document. Book, chapter and start and end verse
 * numbers become int fields, BookName and VerseText become analyzed text for full-text search, and
 * each verse id becomes its own VerseIds int field. ReferenceText is not stored, and SetDocument
 * leaves it untouched.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;

    internal class ScriptureEntity : BaseEntity
    {
        public int BookNumber { get; set; }
        public int ChapterNumber { get; set; }
        public int StartingVerseNumber { get; set; }
        public int EndingVerseNumber { get; set; }
        public string ReferenceText { get; set; } = string.Empty;
        public string BookName { get; set; } = string.Empty;
        public List<int> VerseIds { get; set; } = new List<int>();
        public string VerseText { get; set; } = string.Empty;

        public override Document GetDocument()
        {
            Document doc = new Document();

            AddIntValue(doc, "BookNumber", BookNumber);
            AddTextValue(doc, "BookName", BookName);
            AddIntValue(doc, "ChapterNumber", ChapterNumber);
            AddIntValue(doc, "StartingVerseNumber", StartingVerseNumber);
            AddIntValue(doc, "EndingVerseNumber", EndingVerseNumber);
            AddTextValue(doc, "VerseText", VerseText);

            // Each id becomes its own field under the same name; an empty list writes no VerseIds
            // field.
            VerseIds.ForEach(id => AddIntValue(doc, "VerseIds", id));

            return doc;
        }

        public override void SetDocument(Document document)
        {
            BookNumber = GetIntValue(document, "BookNumber");
            BookName = GetStringValue(document, "BookName");
            ChapterNumber = GetIntValue(document, "ChapterNumber");
            StartingVerseNumber = GetIntValue(document, "StartingVerseNumber");
            EndingVerseNumber = GetIntValue(document, "EndingVerseNumber");
            VerseText = GetStringValue(document, "VerseText");
            // Cleared first so reading into a reused entity does not append to old ids; null
            // fields and fields lacking an int value are skipped.
            VerseIds.Clear();
            document.GetFields("VerseIds").ToList().Where(field => field != null).ToList().ForEach(field =>
            {
                var id = field.GetInt32Value();
                if (id.HasValue)
                    VerseIds.Add(id.Value);
            });
        }
    }
}
