/*
 * Rewrites raw search input and builds verse queries for Lucene. The text helpers turn curly
 * quotes and fullwidth parentheses into ASCII, backslash-escape listed punctuation, strip dashes
 * from Code: values and map user prefixes to index field names. RenameSermonFieldNames turns Code:
 * into SearchDate:, so RemoveDashInDateCode, which looks for Code:, only has an effect if it runs
 * first.
 */
using Lucene.Net.Search;
using System.Text;
using System.Text.RegularExpressions;

namespace BradeNex.Utilities
{
    public class QueryHelper
    {
        /// <summary>
        /// Captures Code: with an optional quoted value of word characters and dashes, in any
        /// letter case.
        /// </summary>
        private static readonly Regex RemoveDashRegex = new Regex(@"\b(Code:""?[\w-]+""?)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// EscapePunctuation puts a backslash before each character found in this string.
        /// </summary>
        private static readonly string InvalidPunctuation = "!?;<>[]{}…";

        /// <summary>
        /// Keys are index field names and each regex matches the user's prefix; the word boundary
        /// lets "code:" match but not the end of "barcode:".
        /// </summary>
        private static readonly Dictionary<string, Regex> SermonFieldNameRegexList = new Dictionary<string, Regex> {
            { "SearchDate", new Regex(@"\bCode:", RegexOptions.IgnoreCase | RegexOptions.Compiled) },
            { "Title", new Regex(@"\bTitle:", RegexOptions.IgnoreCase | RegexOptions.Compiled) },
            { "Location", new Regex(@"\bLocation:", RegexOptions.IgnoreCase | RegexOptions.Compiled) },
            { "BlockText", new Regex(@"\bText:", RegexOptions.IgnoreCase | RegexOptions.Compiled) }
        };
        private static readonly Dictionary<string, Regex> BibleFieldNameRegexList = new Dictionary<string, Regex> {
            { "BookName", new Regex(@"\bBook:", RegexOptions.IgnoreCase | RegexOptions.Compiled) }
        };

        private static readonly char UNICODE_OPENING_DOUBLE_QUOTE = '“'; // U+201C from Chinese File: note it differs from the std punc U+0022 generally referred to as directional quotation marks.
        private static readonly char UNICODE_CLOSING_DOUBLE_QUOTE = '”'; // U+201D from Chinese File
        private static readonly char CHINESE_LEFT_PARENTHESIS = '（'; // U+FF08 Fullwidth Left Parenthesis
        private static readonly char CHINESE_RIGHT_PARENTHESIS = '）'; // U+FF09 Fullwidth Right Parenthesis
        private static readonly Regex QuotationMarkRegex = new Regex($@"[{UNICODE_OPENING_DOUBLE_QUOTE}{UNICODE_CLOSING_DOUBLE_QUOTE}]", RegexOptions.Compiled);
        private static readonly Regex LeftParenthesisRegex = new Regex($@"[{CHINESE_LEFT_PARENTHESIS}]", RegexOptions.Compiled);
        private static readonly Regex RightParenthesisRegex = new Regex($@"[{CHINESE_RIGHT_PARENTHESIS}]", RegexOptions.Compiled);

        /// <summary>
        /// Ids are expected in ascending order and are joined into runs of consecutive values, each
        /// added as a SHOULD range, so a document matches if any run covers one of its VerseIds.
        /// For example, [5, 6, 7, 10] gives the ranges [5,7] and [10,10]. An empty list yields the
        /// single range [0,0].
        /// </summary>
        public static BooleanQuery CreateVerseQuery(List<int> verseIds)
        {
            var booleanQuery = new BooleanQuery();
            Query query;

            var start = 0;
            var end = 0;
            foreach (var verseId in verseIds)
            {
                // An end of 0 means no run has started, so the first id opens one.
                if (end == 0)
                {
                    start = verseId;
                    end = verseId;
                }
                if (verseId > end + 1)
                {
                    query = NumericRangeQuery.NewInt32Range("VerseIds", start, end, true, true);
                    booleanQuery.Add(query, Occur.SHOULD);
                    start = verseId;
                    end = verseId;
                }
                else
                {
                    end = verseId;
                }
            }
            query = NumericRangeQuery.NewInt32Range("VerseIds", start, end, true, true);
            booleanQuery.Add(query, Occur.SHOULD);

            return booleanQuery;
        }

        /// <summary>
        /// Only the matched Code: value loses its dashes, and the rest is copied as is;
        /// Code:63-0317 faith becomes Code:630317 faith.
        /// </summary>
        public static string RemoveDashInDateCode(string searchTerms)
        {
            string result = string.Empty;
            MatchCollection matchCollection = RemoveDashRegex.Matches(searchTerms);
            int prevMatchEnd = 0; // Track the end position of the previous match

            foreach (Match match in matchCollection.AsEnumerable())
            {
                if (match.Success)
                {
                    var start = match.Index;
                    string value = match.Groups[1].Value.Replace("-", "");

                    result += searchTerms[prevMatchEnd..start] + value;
                    prevMatchEnd = match.Index + match.Length;
                }
            }

            if (prevMatchEnd < searchTerms.Length)
            {
                result += searchTerms[prevMatchEnd..];
            }

            return result;
        }

        /// <summary>
        /// For example, why? becomes why\? here.
        /// </summary>
        public static string EscapePunctuation(string searchTerms)
        {
            var stringBuilder = new StringBuilder();
            foreach (var c in searchTerms)
            {
                if (InvalidPunctuation.Contains(c))
                {
                    stringBuilder.Append('\\');
                }
                stringBuilder.Append(c);
            }

            return stringBuilder.ToString();
        }

        public static string RenameSermonFieldNames(string searchTerms)
        {
            return RenameDocumentFieldNames(searchTerms, SermonFieldNameRegexList);
        }

        public static string RenameBibleFieldNames(string searchTerms)
        {
            return RenameDocumentFieldNames(searchTerms, BibleFieldNameRegexList);
        }

        /// <summary>
        /// Each match is replaced by its key and a colon, so "title:grace text:love" becomes
        /// "Title:grace BlockText:love".
        /// </summary>
        private static string RenameDocumentFieldNames(string searchTerms, Dictionary<string, Regex> fieldNameRegexList)
        {
            foreach (var key in fieldNameRegexList.Keys)
            {
                searchTerms = fieldNameRegexList[key].Replace(searchTerms, $"{key}:");
            }

            return searchTerms;
        }

        /**
         * For keyboards that are not standard punctuations
         */
        public static string ReplaceNonStandardPunctuation(string searchTerms)
        {
            // Replacing curly quotes and fullwidth parentheses with ASCII lets the query parser
            // read them as phrase quotes and grouping, so “grace” becomes "grace".
            searchTerms = QuotationMarkRegex.Replace(searchTerms, "\"");
            searchTerms = LeftParenthesisRegex.Replace(searchTerms, "(");
            searchTerms = RightParenthesisRegex.Replace(searchTerms, ")");

            return searchTerms;
        }
    }
}
