namespace BradeNex.Model.Entity
{
    using Lucene.Net.Documents;
    using Lucene.Net.Index;
    /// <summary>
    /// Index record for one highlighted word instance in a sermon; there is one record per segment,
    /// not per block.
    /// </summary>
    internal class SermonHighlightEntity : BaseEntity
    {
        /// <summary>
        /// Date code for the sermon: 1960-09-04
        /// </summary>
        public string DateCode { get; set; } = string.Empty;
        /// <summary>
        /// Block Number
        /// </summary>
        public int BlockNumber { get; set; }
        /// <summary>
        /// The FullLoadSegmentId to uniquely identify which word instance is highlighted
        /// </summary>
        public long SegmentId { get; set; }
        /// <summary>
        /// The Color ID associated with the highlight
        /// </summary>
        public long ColorId { get; set; }

        /// <summary>
        /// Get a converted Lucene document
        /// </summary>
        /// <returns></returns>
        public override Document GetDocument()
        {
            Document doc = new Lucene.Net.Documents.Document();


            // Date code is an exact token so all highlights of one sermon can be selected
            // together.
            AddStringValue(doc, "DateCode", DateCode);
            AddIntValue(doc, "BlockNumber", BlockNumber);
            // Segment id separates this word instance from other copies of the same word in the
            // block.
            AddLongValue(doc, "SegmentId", SegmentId);
            // Color is kept per segment, so segments in one block can have different colors.
            AddLongValue(doc, "ColorId", ColorId);

            return doc;
        }

        /// <summary>
        /// Set from a Lucene document
        /// </summary>
        /// <param name="document"></param>
        public override void SetDocument(Document document)
        {
            DateCode = GetStringValue(document, "DateCode");
            BlockNumber = GetIntValue(document, "BlockNumber");
            SegmentId = GetLongValue(document, "SegmentId");
            ColorId = GetLongValue(document, "ColorId");
        }
    }
}
