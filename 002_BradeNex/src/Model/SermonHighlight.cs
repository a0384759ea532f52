namespace BradeNex.Model
{
    /// <summary>
    /// Represents a highlighted segment within a sermon block for display
    /// </summary>
    public class SermonHighlight
    {
        /// <summary>
        /// Block number containing this highlight
        /// </summary>
        public int BlockNumber { get; set; }
        
        /// <summary>
        /// List of highlighted word segments with their IDs and colors
        /// </summary>
        public List<SermonHighlightSegment> Segments { get; set; } = new List<SermonHighlightSegment>();
    }

    /// <summary>
    /// Represents a single highlighted word segment with its unique identifier and color
    /// </summary>
    public class SermonHighlightSegment
    {
        /// <summary>
        /// Unique identifier for this segment (from ParsedWord.FullLoadSegmentId)
        /// This ensures we highlight the exact instance the user selected,
        /// not all instances of the word that happen to have the same color value
        /// </summary>
        public long SegmentId { get; set; }
        
        /// <summary>
        /// Color ID for this highlight
        /// </summary>
        public long ColorId { get; set; }
    }
}
