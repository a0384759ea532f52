/*
 * Handles GET languages/{Code}/install through the InstallService passed to the constructor. It
 * first installs cross references, then the requested language, blocking on each task in turn, and
 * replies with the language result. IsInstallRequest lets other code test a path against the same
 * pattern without running an install.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BradeNex.Model;
using BradeNex.Service;
using Newtonsoft.Json;
using MessageHubMobile.Model;

namespace MHM.Services
{
    internal class InstallRequestHandler : AbstractHandler
    {
        /// <summary>
        /// Code is \w+, so only a single segment of letters, digits or underscores matches, for
        /// example "languages/fr/install".
        /// </summary>
        private static Regex INSTALL_LANGUAGE_REGEX = new Regex(@"^languages/(?<Code>\w+)/install$", RegexOptions.Compiled);
        private readonly InstallService installService;

        internal InstallRequestHandler(InstallService installService)
        {
            this.installService = installService;
        }

        /// <summary>
        /// Whether the path asks for a language install.
        /// </summary>
        public static bool IsInstallRequest(string path) => INSTALL_LANGUAGE_REGEX.IsMatch(path);

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (INSTALL_LANGUAGE_REGEX.IsMatch(path))
            {
                var props = ParseProps(INSTALL_LANGUAGE_REGEX.Match(path));
                String langCode = (string)props["Code"];
                // Cross references are installed on every install request, before the language,
                // and whatever language is asked for. GetAwaiter().GetResult() blocks the calling
                // thread until each task finishes and rethrows the task's own exception, not an
                // AggregateException.
                installService.InstallCrossReferences().GetAwaiter().GetResult();
                var installed = installService.InstallLanguage(langCode).GetAwaiter().GetResult();
                // Answers whether the language was installed once both calls return. An exception
                // from either call propagates to the caller.
                return new WebViewResponse<bool>(requestId, path, installed);
            }
            return base.ProcessGetRequest(requestId, path, searchParams);
        }
    }
}
