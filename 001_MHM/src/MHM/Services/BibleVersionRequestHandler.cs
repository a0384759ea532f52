/*
 * Answers GET requests for Bible versions from BibleVersionService.Instance. The three patterns
 * are tried from the most general to the most specific: every version, the versions of one
 * language, and one version by language and code. A version that cannot be found gets its own
 * not-found reply, and any other path goes to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MessageHubMobile.Model;
using BradeNex.Service;
using BradeNex.Model;

namespace MHM.Services
{
    internal class BibleVersionRequestHandler : AbstractHandler
    {
        private static Regex ALL_BIBLE_VERSIONS_REGEX = new Regex(@"^bibleversions$", RegexOptions.Compiled);
        private static Regex LANGUAGE_BIBLE_VERSIONS_REGEX = new Regex(@"^bibleversions/(?<Code>\w+)$", RegexOptions.Compiled);
        /// <summary>
        /// Code is greedy, so with extra segments it takes all but the last one. For example,
        /// "bibleversions/en/a/b" gives Code "en/a" and Version "b". A single segment never matches
        /// here; that case is handled by the language pattern above.
        /// </summary>
        private static Regex BIBLE_VERSION_REGEX = new Regex(@"^bibleversions/(?<Code>.+)/(?<Version>.+)$", RegexOptions.Compiled);

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (ALL_BIBLE_VERSIONS_REGEX.IsMatch(path))
            {
                List<BibleVersion> bibleVersions = BibleVersionService.Instance.FetchBibleVersions();
                return new WebViewResponse<List<BibleVersion>>(requestId, path, bibleVersions);
            }
            if (LANGUAGE_BIBLE_VERSIONS_REGEX.IsMatch(path))
            {
                var props = ParseProps(LANGUAGE_BIBLE_VERSIONS_REGEX.Match(path));
                string code = (string)props["Code"];
                List<BibleVersion> bibleVersions = BibleVersionService.Instance.FetchBibleVersions(code);
                return new WebViewResponse<List<BibleVersion>>(requestId, path, bibleVersions);
            }
            if (BIBLE_VERSION_REGEX.IsMatch(path))
            {
                var props = ParseProps(BIBLE_VERSION_REGEX.Match(path));
                string code = (string)props["Code"];
                string version = (string)props["Version"];
                BibleVersion bibleVersion = BibleVersionService.Instance.FetchBibleVersion(code, version);
                if (bibleVersion is not null)
                {
                    return new WebViewResponse<BibleVersion>(requestId, path, bibleVersion);
                }
                else
                {
                    // A null lookup becomes a dedicated not-found response rather than an empty
                    // payload.
                    return new BibleVersionNotFoundResponse(requestId, path);
                }
            }
            return base.ProcessGetRequest(requestId, path, searchParams);
        }
    }
}
