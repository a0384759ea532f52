/*
 * Bundles one quote with page info and its Bible cross-references, each non-null by default.
 */
namespace BradeNex.Model
{
    public class SermonCrossReferenceResults
    {
        public Quote Quote { get; set; } = new Quote();
        public PageInfo PageInfo { get; set; } = new PageInfo();
        public List<BibleCrossReference> CrossReferences { get; set; } = new List<BibleCrossReference>();
    }
}
