namespace BradeNex.Model
{
    /// <summary>
    /// Represents a reading/listening watermark saved for a specific sermon.
    /// </summary>
    public class SermonBookmark
    {
        /// <summary>
        /// Date code of the sermon, e.g. "1960-09-04".
        /// </summary>
        public string DateCode { get; set; } = string.Empty;
        /// <summary>
        /// Sermon title in the saved language.
        /// </summary>
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// Block number that contained the watermarked token.
        /// </summary>
        public int BlockNumber { get; set; }
        /// <summary>
        /// SegmentId of the first token of the selection (FullLoadSegmentId).
        /// </summary>
        public long SegmentId { get; set; }
        /// <summary>
        /// The verbatim watermarked text.
        /// </summary>
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Ticks when the watermark was created.
        /// </summary>
        public long Timestamp { get; set; }
    }
}
