/*
 * Links one sermon block, by sermon id, block id and block number, to a list of verse ids.
 */
namespace BradeNex.DTO
{
    class CrossReferenceDTO
    {
        public long SermonId { get; set; }
        public long BlockId { get; set; }
        public int BlockNum { get; set; }
        public List<int> VerseIds { get; set; } = new List<int>();
    }
}
