/*
 * Streams an HTTP response body to a file in 100 KB chunks. It reports progress as a fraction
 * rounded to two places and checks the cancellation token before each read. The HttpClient is
 * static, so UseCustomHttpClient disposes and replaces it for every instance.
 */
namespace BradeNex.Utilities;

public class DownloadManager
{
    private static HttpClient Client = new HttpClient();

    public void UseCustomHttpClient(HttpClient client)
    {
        ArgumentNullException.ThrowIfNull(client, nameof(client));
        Client.Dispose();
        Client = client;
    }

    public async Task DownloadAsync(string filePath, string url, IProgress<double>? progress = null, CancellationToken token = default)
    {
        // ResponseHeadersRead returns once the headers arrive, so the body is streamed; the token
        // is not passed here, so cancellation applies from the reads on.
        using var response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception($"Error in download: {response.StatusCode}");
        }

        // With no Content-Length, total is -1 and no progress is reported.
        var total = response.Content.Headers.ContentLength ?? -1;
        double progressValue = 0;

        using var streamToReadFrom = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);

        {
            var totalRead = 0L;
            var buffer = new byte[1024 * 100];
            var isMoreToRead = true;

            // FileMode.Create truncates an existing file; on error or cancellation the partial
            // file is left in place.
            using var output = new FileStream(filePath, FileMode.Create);

            do
            {
                token.ThrowIfCancellationRequested();

                var read = await streamToReadFrom.ReadAsync(buffer, 0, buffer.Length, token);

                if (read == 0)
                {
                    isMoreToRead = false;
                }
                else
                {
                    await output.WriteAsync(buffer.AsMemory(0, read), token);

                    totalRead += read;

                    // With a total of 1,000,000 and 102,400 bytes read this is 0.10; a report is
                    // sent only when the rounded value changes.
                    var currentProgress = Math.Round(1.0 * totalRead / total, 2);
                    if (progress != null && total > 0 && currentProgress != progressValue)
                    {
                        progressValue = currentProgress;
                        progress.Report(progressValue);
                    }
                }
            } while (isMoreToRead);

            output.Close();
        }
    }
}
