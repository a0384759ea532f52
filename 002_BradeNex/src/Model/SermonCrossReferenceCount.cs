/*
 * Pairs a block number, held as a long, with a count.
 */
namespace BradeNex.Model
{
    public class SermonCrossReferenceCount
    {
        public long BlockNum { get; set; }
        public int Count { get; set; }
    }
}
