/*
 * Static settings and helpers that decide where local data lives and which server URLs the
 * services call. GetParentFolder returns the app data directory when file handling goes through
 * the platform; otherwise Production uses the root environment variable plus "Data", and other
 * environments use a default folder. Every URL builder starts from GetBaseURL, which prefers a
 * configured UpdateServer.BaseURL, and appends API and app version query values. Temp paths all
 * land in a "temp" folder under the parent folder.
 */
using BradeNex.Options;

namespace BradeNex.Service
{
    public class PlatformService
    {
        /// <summary>
        /// Sent as the appVersion query value.
        /// </summary>
        private const int APP_VERSION = 20;
        /// <summary>
        /// Sent as the apiVersion query value.
        /// </summary>
        private const int API_VERSION = 3;
        private const string PRODUCTION = "Production";
        /// <summary>
        /// Environment variable read only in Production when platform file handling is off.
        /// </summary>
        private const string ENV_ROOT_PATH = "MHSEARCH_ROOT";

        /// <summary>
        /// Defaults to true, so the platform's app data directory is used unless a host sets this
        /// to false.
        /// </summary>
        public static bool UseMauiFileHandling { get; set; } = true;
        public static string EnvironmentName { get; set; } = PRODUCTION;
        public static UpdateServerOptions UpdateServer { get; set; } = new UpdateServerOptions();

        public PlatformService() { }

        internal static string GetParentFolder()
        {
            if (UseMauiFileHandling) return Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;

            if (EnvironmentName == PRODUCTION)
            {
                var root = System.Environment.GetEnvironmentVariable(ENV_ROOT_PATH);
                // Example: a root of "/srv/x" gives "/srv/x/Data"; with the variable unset, the
                // default folder gets the "Data" suffix.
                return Path.Combine(root == null ? getDefaultFolder() : root,
                    "Data");
            } else
            {
                // Non-production environments ignore the variable and add no "Data" suffix.
                return getDefaultFolder();
            }
        }

        static string getDefaultFolder()
        {
            // The user's ApplicationData folder plus a fixed subfolder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MessageHub");
        }

        internal static string GetCrossRefURL()
        {
            return $"{GetBaseURL()}/crossrefs?apiVersion={API_VERSION}";
        }
        internal static string GetSermonUpdateURL(string languageCode, long sermonId)
        {
            return $"{GetBaseURL()}/export/sermons/{sermonId}?languageCode={languageCode}&apiVersion={API_VERSION}";
        }
        internal static string GetManifestURL(string languageCode)
        {
            return $"{GetBaseURL()}/language/manifest?languageCode={languageCode}&apiVersion={API_VERSION}&appVersion={APP_VERSION}";
        }
        internal static string GetLanguagesURL()
        {
            return $"{GetBaseURL()}/languages?appVersion={APP_VERSION}&apiVersion={API_VERSION}";
        }

        internal static string GetSermonRevisionsURL(string languageCode)
        {
            return $"{GetBaseURL()}/sermons?languageCode={languageCode}&apiVersion={API_VERSION}";
        }

        internal static string GetTempFilePath()
        {
            // GetRandomFileName only builds a random name and, unlike GetTempFileName, does not
            // create the file.
            var fileName = Path.GetRandomFileName();
            return Path.Combine(GetTempFolder(), fileName);
        }

        internal static string GetTempFilePath(string infobaseName, string name)
        {
            // Milliseconds since the Unix epoch make names unique over time; two calls in the same
            // millisecond with the same arguments give the same path.
            var millis = J2N.Time.GetMillisecondsSinceUnixEpoch(DateTime.UtcNow);
            var fileName = $"{infobaseName}-{millis}-{name}";
            return Path.Combine(GetTempFolder(), fileName);
        }

        /// <summary>
        /// The "temp" folder under the parent folder, created if it is missing.
        /// </summary>
        private static string GetTempFolder()
        {
            // CreateDirectory returns an existing folder without error, so every call ensures the
            // folder exists.
            return Directory.CreateDirectory(Path.Combine(GetParentFolder(), "temp")).FullName;
        }

        internal static DirectoryInfo GetInfobaseFolder(string infobaseName)
        {
            // Resolves to "indexes/<infobaseName>" under the parent folder; the folder is not
            // created here.
            var rootFolder = new DirectoryInfo(GetParentFolder());
            return new DirectoryInfo(Path.Combine(rootFolder.FullName, "indexes", infobaseName));
        }

        private static string GetBaseURL()
        {
            // A non-empty configured base URL wins; otherwise the environment name chooses between
            // two fixed endpoints.
            if (!string.IsNullOrEmpty(UpdateServer.BaseURL))
            {
                return UpdateServer.BaseURL;
            }
            if (EnvironmentName == PRODUCTION)
            {
                // Production
                return "https://update.sermon-sync.example/api";
            }
            else
            {
                // Development
                return "https://dev.update.sermon-sync.example:18121/api";
            }
        }
    }
}
