/*
 * Serves the exact path "contents" with the list fetched from a ContentFacade, wrapped in a
 * WebViewResponse; every other path goes to the next handler in the chain.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MessageHubMobile.Model;
using BradeNex.Service;
using BradeNex.Model;

namespace MHM.Services
{
    internal class ContentsRequestHandler : AbstractHandler
    {
        private static Regex CONTENTS_REGEX = new Regex(@"^contents$", RegexOptions.Compiled);

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (CONTENTS_REGEX.IsMatch(path))
            {
                // A new facade is created on each request, and the handler keeps no copy of the
                // result.
                var contents = new ContentFacade().FetchContents();
                return new WebViewResponse<List<Contents>>(requestId, path, contents);
            }
            return base.ProcessGetRequest(requestId, path, searchParams);
        }
    }
}
