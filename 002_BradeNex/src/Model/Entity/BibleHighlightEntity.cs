/*
 * Stores one highlight color for one verse as a Lucene document. Book, chapter and verse numbers
 * become int fields and ColorId becomes a long. SetDocument reads the same four names back, so
 * both methods have to change together.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;
    using Lucene.Net.Index;
    internal class BibleHighlightEntity : BaseEntity
    {
        public int BookNumber { get; set; }
        public int ChapterNumber { get; set; }
        public int VerseNumber { get; set; }
        public long ColorId { get; set; }

        public override Document GetDocument()
        {
            Document doc = new Lucene.Net.Documents.Document();


            AddIntValue(doc, "BookNumber", BookNumber);
            AddIntValue(doc, "ChapterNumber", ChapterNumber);
            AddIntValue(doc, "VerseNumber", VerseNumber);
            AddLongValue(doc, "ColorId", ColorId);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            BookNumber = GetIntValue(document, "BookNumber");
            ChapterNumber = GetIntValue(document, "ChapterNumber");
            VerseNumber = GetIntValue(document, "VerseNumber");
            ColorId = GetLongValue(document, "ColorId");
        }
    }
}
