/*
 * Defines the answers sent back to the web page. Each answer carries the request id and path it
 * answers, plus a status code. The not-found kinds each fix one message for their kind of missing
 * item. MainViewModel serializes these objects with camel-case names, so a property such as
 * RequestId reaches the page as requestId.
 */
namespace MessageHubMobile.Model;

/// <summary>
/// An answer to one web page request. RequestId and Path let the page match it to its request;
/// Status follows the HTTP codes: 200 answered, 400 invalid request, 404 nothing found.
/// </summary>
public abstract class AbstractResponse
{
    protected AbstractResponse(string requestId, string path, int status, string? message = null)
    {
        RequestId = requestId;
        Path = path;
        Status = status;
        Message = message;
    }

    public string RequestId { get; }
    public string Path { get; }
    public int Status { get; }
    public string? Message { get; }
}

public class WebViewResponse<T> : AbstractResponse
{
    /// <summary>
    /// Payload answers are always status 200. Failures use the subclasses below instead, which
    /// carry a Message and no Payload.
    /// </summary>
    public WebViewResponse(string requestId, string path, T payload) : base(requestId, path, 200)
    {
        Payload = payload;
    }

    public T Payload { get; }
}

public class OkResponse(string requestId, string path) : AbstractResponse(requestId, path, 200);

public class InvalidResponse(string requestId, string path, string message) : AbstractResponse(requestId, path, 400, message);

public class NotFoundResponse(string requestId, string path, string message) : AbstractResponse(requestId, path, 404, message);

public class LanguageNotFoundResponse(string requestId, string path) : NotFoundResponse(requestId, path, "Language not found");

public class MessageNotFoundResponse(string requestId, string path) : NotFoundResponse(requestId, path, "Message not found");

public class BibleVersionNotFoundResponse(string requestId, string path) : NotFoundResponse(requestId, path, "Bible version not found");

public class SermonNotFoundResponse(string requestId, string path) : NotFoundResponse(requestId, path, "Sermon not found");
