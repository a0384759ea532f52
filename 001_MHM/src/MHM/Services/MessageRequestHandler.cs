/*
 * Answers GET "messages" with the full, unfiltered language list from LanguageService. Answers
 * "messages/{Code}" with the Message that MessageService finds for that code, or a
 * MessageNotFoundResponse when none exists. Every other path goes to the next handler.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MessageHubMobile.Model;
using BradeNex.Service;
using BradeNex.Model;

namespace MHM.Services
{
    internal class MessageRequestHandler : AbstractHandler
    {
        private static Regex MESSAGES_REGEX = new Regex(@"^messages$", RegexOptions.Compiled);
        /// <summary>
        /// Code is .+, so it takes slashes too: "messages/en/x" looks up the code "en/x".
        /// </summary>
        private static Regex MESSAGE_REGEX = new Regex(@"^messages/(?<Code>.+)$", RegexOptions.Compiled);

        public override object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (MESSAGES_REGEX.IsMatch(path))
            {
                // Unlike the language lists, this list is not filtered to the supported codes.
                var languages = LanguageService.Instance.FetchAllLanguages();
                return new WebViewResponse<List<Language>>(requestId, path, languages);
            }
            if (MESSAGE_REGEX.IsMatch(path))
            {
                var props = ParseProps(MESSAGE_REGEX.Match(path));
                String langCode = (string)props["Code"];
                Message message = MessageService.Instance.FindByCode(langCode);
                if (message is not null)
                {
                    return new WebViewResponse<Message>(requestId, path, message);
                }
                else
                {
                    return new MessageNotFoundResponse(requestId, path);
                }
            }
            return base.ProcessGetRequest(requestId, path, searchParams);
        }
    }
}
