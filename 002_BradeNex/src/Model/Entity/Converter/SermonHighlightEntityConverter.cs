namespace BradeNex.Model.Entity.Converter
{
    /// <summary>
    /// Converts between flat per-segment highlight records and the per-block model.
    /// </summary>
    internal class SermonHighlightEntityConverter
    {
        /// <summary>
        /// Convert a list of Sermon Hightlight entities to Sermon Highlights group by Block Number
        /// </summary>
        /// <param name="entities">Sermon Highlight Entity list</param>
        /// <returns>Sermon Highlights</returns>
        public static List<SermonHighlight> ToSermonHighlightList(List<SermonHighlightEntity> entities)
        {
            // Use a local dictionary to group highlights by Block Number.
            // We then need to convert this Dictionary to a List to return 
            Dictionary<int, SermonHighlight> highlightDictionary = new Dictionary<int, SermonHighlight>();

            foreach (var entity in entities)
            {
                SermonHighlight highlight;

                // Reuses the block's highlight so its segments gather in one place.
                if (highlightDictionary.TryGetValue(entity.BlockNumber, out var found))
                {
                    highlight = found;
                }
                else
                {
                    highlight = new SermonHighlight() { BlockNumber = entity.BlockNumber };
                    highlightDictionary.Add(entity.BlockNumber, highlight);
                }

                var segment = new SermonHighlightSegment() { ColorId = entity.ColorId, SegmentId = entity.SegmentId };
                highlight.Segments.Add(segment);
            }

            // Blocks come out in no guaranteed order; callers needing order must sort by
            // BlockNumber.
            return [.. highlightDictionary.Values];
        }

        /// <summary>
        /// Convert a list of Sermon Hightlight models to Sermon Highlight Entities
        /// </summary>
        /// <param name="dateCode">Sermon Date Code</param>
        /// <param name="highlights">Sermon Highlight list</param>
        /// <returns>Sermon Highlight Entities</returns>
        public static List<SermonHighlightEntity> ToSermonHighlightEntityList(string dateCode, List<SermonHighlight> highlights)
        {
            List<SermonHighlightEntity> entities = new List<SermonHighlightEntity>();

            foreach (var highlight in highlights)
            {
                foreach (var segment in highlight.Segments)
                {
                    entities.Add(new SermonHighlightEntity()
                    {
                        DateCode = dateCode,
                        BlockNumber = highlight.BlockNumber,
                        SegmentId = segment.SegmentId,
                        ColorId = segment.ColorId
                    });
                }
            }

            return entities;
        }
    }
}
