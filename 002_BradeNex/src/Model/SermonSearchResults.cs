/*
 * One page of quote search results with its page info.
 */
namespace BradeNex.Model
{
    public class SermonSearchResults
    {
        public PageInfo PageInfo { get; set; } = new PageInfo();
        public List<Quote> Quotes { get; set; } = new List<Quote>();
    }
}
