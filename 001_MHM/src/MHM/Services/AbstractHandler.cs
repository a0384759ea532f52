/*
 * Implements a chain of responsibility for path-based requests. Each handler keeps a link to the
 * next one. The default GET, POST and DELETE methods pass the request along that link and return
 * null once the chain runs out. Subclasses override these methods to answer the paths they
 * recognise and call the base method for everything else. Static and instance helpers turn regex
 * named groups and query parameters into typed values.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MHM.Services
{
    internal abstract class AbstractHandler : IRequestHandler
    {
        /// <summary>
        /// Next handler in the chain; null marks the end, where every Process method returns null.
        /// </summary>
        private IRequestHandler _nextHandler;

        public IRequestHandler SetNext(IRequestHandler handler)
        {
            _nextHandler = handler;
            // Returns the argument rather than this, so a.SetNext(b).SetNext(c) links a to b to c.
            return handler;
        }

        public virtual Object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams)
        {
            if (_nextHandler is not null)
            {
                return _nextHandler.ProcessGetRequest(requestId, path, searchParams);
            }
            // A null result means no handler in the chain claimed the path.
            return null;
        }

        public virtual Object ProcessPostRequest(string requestId, string path, string data)
        {
            if (_nextHandler is not null)
            {
                return _nextHandler.ProcessPostRequest(requestId, path, data);
            }
            return null;
        }

        public virtual Object ProcessDeleteRequest(string requestId, string path, string data)
        {
            if (_nextHandler is not null)
            {
                return _nextHandler.ProcessDeleteRequest(requestId, path, data);
            }
            return null;
        }

        /// <summary>
        /// Keys each group after group 0 by its name. Any value that parses as an Int32 is stored
        /// as a boxed int, whatever the group is called, so callers cast digit groups with (int)
        /// and the rest with (string). For "languages/en/bibles/kjv/books/3/chapters/12",
        /// BookNumber holds 3 as an int. A group that did not take part in the match has an empty
        /// Value and is stored as "".
        /// </summary>
        internal static Dictionary<string, object> ParseProps(Match match)
        {
            Dictionary<string, object> props = new Dictionary<string, object>();
            // skip the first group, which will be the entire match
            for (var i = 1; i < match.Groups.Count; i++)
            {
                if (Int32.TryParse(match.Groups[i].Value, out var number))
                {
                    props.Add(match.Groups[i].Name, number);
                }
                else
                {
                    props.Add(match.Groups[i].Name, match.Groups[i].Value);
                }
            }
            return props;
        }

        internal string parseStringParam(Dictionary<string, string> searchParams, string name, string defaultValue)
        {
            if (!searchParams.TryGetValue(name, out var param))
            {
                // The default is used only when the key is absent; a key with an empty value
                // returns "".
                return defaultValue;
            }
            return param;
        }

        internal int parseIntParam(Dictionary<string, string> searchParams, string name, int defaultValue)
        {
            if (!searchParams.TryGetValue(name, out var param))
            {
                // Mapping a missing key to "" lets one TryParse cover both cases, because "" fails
                // to parse. So pageSize absent or pageSize=abc both give the default.
                param = "";
            }
            if (!Int32.TryParse(param, out var value))
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case. Any other text returns
        /// defaultValue, and so does a missing key.
        /// </summary>
        internal bool parseBooleanParam(Dictionary<string, string> searchParams, string name, bool defaultValue)
        {
            if (!searchParams.TryGetValue(name, out var param))
            {
                return defaultValue;
            }
            if (!bool.TryParse(param, out var value))
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Same rules as parseIntParam, but for the long range.
        /// </summary>
        internal long parseLongParam(Dictionary<string, string> searchParams, string name, long defaultValue)
        {
            if (!searchParams.TryGetValue(name, out var param))
            {
                param = "";
            }
            if (!long.TryParse(param, out var value))
            {
                return defaultValue;
            }
            return value;
        }
    }
}
