/*
 * Maps a Bible bookmark to and from a Lucene document, one stored field per property. BookName and
 * Text go in as untokenized string fields, so they match only as whole values. The three numbers
 * go in as int fields and Timestamp as a long. SetDocument reads back the same six names that
 * GetDocument writes, so a renamed field needs the same change in both methods.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;
    using Lucene.Net.Index;
    internal class BibleBookmarkEntity : BaseEntity
    {
        public string BookName { get; set; } = string.Empty;
        public int BookNumber { get; set; }
        public int ChapterNumber { get; set; }
        public int VerseNumber { get; set; }
        public string Text { get; set; } = string.Empty;
        public long Timestamp { get; set; }

        public override Document GetDocument()
        {
            Document doc = new Lucene.Net.Documents.Document();


            AddStringValue(doc, "BookName", BookName);
            AddIntValue(doc, "BookNumber", BookNumber);
            AddIntValue(doc, "ChapterNumber", ChapterNumber);
            AddIntValue(doc, "VerseNumber", VerseNumber);
            AddStringValue(doc, "Text", Text);
            AddLongValue(doc, "Timestamp", Timestamp);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            BookName = GetStringValue(document, "BookName");
            BookNumber = GetIntValue(document, "BookNumber");
            ChapterNumber = GetIntValue(document, "ChapterNumber");
            VerseNumber = GetIntValue(document, "VerseNumber");
            Text = GetStringValue(document, "Text");
            Timestamp = GetLongValue(document, "Timestamp");
        }
    }
}
