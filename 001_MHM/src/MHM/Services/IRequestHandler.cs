using System;
using System.Collections.Generic;

namespace MHM.Services
{
    /// <summary>
    /// One link of the chain that answers the web page's requests; a link that does not handle a
    /// request hands it to the next one.
    /// </summary>
    internal interface IRequestHandler
    {
        IRequestHandler SetNext(IRequestHandler handler);

        Object ProcessGetRequest(string requestId, string path, Dictionary<string, string> searchParams);

        Object ProcessPostRequest(string requestId, string path, string data);

        Object ProcessDeleteRequest(string requestId, string path, string data);
    }
}
