/*
 * Settings for the update server: a base URL and integer app and API versions.
 */
namespace BradeNex.Options;

public class UpdateServerOptions
{
    public const string UpdateServer = "UpdateServer";
    public string BaseURL { get; set; } = string.Empty;
    public int AppVersion { get; set; }
    public int ApiVersion { get; set; }
}
