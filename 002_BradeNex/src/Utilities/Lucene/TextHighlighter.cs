using Lucene.Net.Analysis;
using Lucene.Net.Search.Highlight;
using System.Linq;

namespace BradeNex.Utilities.Lucene
{
    public class TextHighlighter
    {
        private static readonly string PRE_TAG = "\u0002";
        private static readonly string POST_TAG = "\u0003";
        private Highlighter highlighter;
        private Analyzer analyzer;
        private string fieldName;

        public TextHighlighter(Analyzer analyzer, global::Lucene.Net.Search.Query query, string fieldName)
        {
            this.analyzer = analyzer;
            this.fieldName = fieldName;

            var formatter = new SimpleHTMLFormatter(PRE_TAG, POST_TAG);
            var encoder = new DefaultEncoder();
            var scorer = new QueryScorer(query);
            highlighter = new Highlighter(formatter, encoder, scorer);
        }

        public string GetHighlightedText(string text)
        {
            var tokenStream = analyzer.GetTokenStream(fieldName, text);
            var fragments = highlighter.GetBestTextFragments(tokenStream, text, true, 1000);
            // Only the first returned fragment is used; when there are none, the text comes back
            // unchanged.
            if (fragments.Count() > 0)
            {
                text = fragments[0].ToString();
            }
            tokenStream.Dispose();
            return text;
        }
    }
}
