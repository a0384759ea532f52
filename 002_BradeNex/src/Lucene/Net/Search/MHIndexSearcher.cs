/*
 * Pages search results by fetching every sorted hit and copying out one page; TotalHits and
 * MaxScore still describe the full result.
 */
namespace Lucene.Net.Search
{
    internal class MHIndexSearcher: IndexSearcher
    {
        private const int MAX_HITS = Int32.MaxValue;

        public MHIndexSearcher(Lucene.Net.Index.IndexReader reader)
            : base(reader)
        {
        }

        public virtual TopDocs Search(Query query, int pageNumber, int pageSize, Sort sort)
        {
            TopFieldDocs results = Search(query, MAX_HITS, sort);
            var scoreDocList = new List<ScoreDoc>();

            if (results.TotalHits > 0 && (pageNumber * pageSize) <= MAX_HITS)
            {
                // Page numbers start at 1: page 3 with size 10 starts at index 20 and copies hits
                // 20 to 29, or fewer if the results run out.
                int startIndex = pageSize * (pageNumber - 1);
                for (int i = 0, j = startIndex; j < results.ScoreDocs.Length && i < pageSize; j++, i++)
                {
                    scoreDocList.Add(results.ScoreDocs[j]);
                }
            }
            return new TopDocs(results.TotalHits, scoreDocList.ToArray(), results.MaxScore);
        }
    }
}
