/*
 * Serves language data from LanguageService.Instance. The installed and available lists are cut
 * down to codes that fully match the supported-codes pattern. A single language is looked up by
 * its code without that filter, and a missing one yields a LanguageNotFoundResponse. Other paths
 * go to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MessageHubMobile.Model;
using BradeNex.Service;
using BradeNex.Model;

namespace MHM.Services
{
    internal class LanguageRequestHandler : AbstractHandler
    {
        /// <summary>
        /// Anchored and case-sensitive, so only the exact codes en, fr, fra, es and zh pass.
        /// "en-US", "EN" or "eng" are dropped from the lists.
        /// </summary>
        private static readonly Regex SUPPORTED_LANGUAGES_REGEX = new Regex(@"^(en|fr|fra|es|zh)$", RegexOptions.Compiled);
        private static readonly Regex INSTALLED_LANGUAGES_REGEX = new Regex(@"^languages$", RegexOptions.Compiled);
        private static readonly Regex AVAILABLE_LANGUAGES_REGEX = new Regex(@"^languages/available$", RegexOptions.Compiled);
        /// <summary>
        /// "languages/available" also matches this pattern, because "available" is \w+. The
        /// available check must therefore run first, or "available" would be looked up as a
        /// language code.
        /// </summary>
        private static readonly Regex LANGUAGE_REGEX = new Regex(@"^languages/(?<Code>\w+)$", RegexOptions.Compiled);

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (INSTALLED_LANGUAGES_REGEX.IsMatch(path))
            {
                // return "installed" languages
                var languages = LanguageService.Instance.FetchInstalledLanguages().FindAll(l => SUPPORTED_LANGUAGES_REGEX.IsMatch(l.Code));
                return new WebViewResponse<List<Language>>(requestId, path, languages);
            }
            if (AVAILABLE_LANGUAGES_REGEX.IsMatch(path))
            {
                // return "available" languages 
                var languages = LanguageService.Instance.FetchAllLanguages().FindAll(l => SUPPORTED_LANGUAGES_REGEX.IsMatch(l.Code));
                return new WebViewResponse<List<Language>>(requestId, path, languages);
            }
            if (LANGUAGE_REGEX.IsMatch(path))
            {
                var props = ParseProps(LANGUAGE_REGEX.Match(path));
                String langCode = (string)props["Code"];
                // The supported-codes filter is not applied here, so any code the service knows is
                // returned.
                Language language = LanguageService.Instance.FindByCode(langCode);
                if (language is not null)
                {
                    return new WebViewResponse<Language>(requestId, path, language);
                }
                else
                {
                    return new LanguageNotFoundResponse(requestId, path);
                }
            }
            return base.ProcessGetRequest(requestId, path, searchParams);
        }
    }
}
