/*
 * Maps a sermon bookmark to a Lucene document and back. DateCode, Title and Text become
 * exact-match string fields, BlockNumber an int, and SegmentId and Timestamp longs. Because Title
 * and Text are untokenized, they match only by their whole value, not by word. SetDocument reads
 * the same six names that GetDocument writes.
 */
namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;
    using Lucene.Net.Index;
    internal class SermonBookmarkEntity : BaseEntity
    {
        public string DateCode { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public int BlockNumber { get; set; }
        public long SegmentId { get; set; }
        public string Text { get; set; } = string.Empty;
        public long Timestamp { get; set; }

        public override Document GetDocument()
        {
            Document doc = new Lucene.Net.Documents.Document();


            AddStringValue(doc, "DateCode", DateCode);
            AddStringValue(doc, "Title", Title);
            AddIntValue(doc, "BlockNumber", BlockNumber);
            AddLongValue(doc, "SegmentId", SegmentId);
            AddStringValue(doc, "Text", Text);
            AddLongValue(doc, "Timestamp", Timestamp);

            return doc;
        }

        public override void SetDocument(Document document)
        {
            DateCode = GetStringValue(document, "DateCode");
            Title = GetStringValue(document, "Title");
            BlockNumber = GetIntValue(document, "BlockNumber");
            SegmentId = GetLongValue(document, "SegmentId");
            Text = GetStringValue(document, "Text");
            Timestamp = GetLongValue(document, "Timestamp");
        }
    }
}
