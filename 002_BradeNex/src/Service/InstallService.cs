using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Utilities;

namespace BradeNex.Service
{
    /// <summary>
    /// Drives language-pack installs and removals, reporting a title, a status line and a progress
    /// value to optional IProgress sinks set by the caller.
    /// </summary>
    public class InstallService
    {
        static readonly MHLogger logger = new MHLogger("InstallService");

        private readonly DownloadManager downloadManager;
        private readonly LanguageService languageService = LanguageService.Instance;

        private string? installTitle;
        private string? installStatus;
        /// <summary>
        /// Starts at -1 so that the first assignment of 0 differs from the stored value and is
        /// reported.
        /// </summary>
        private double installProgress = -1;

        public IProgress<string>? iTitle;
        public IProgress<string>? iStatus;
        public IProgress<double>? iProgress;

        public InstallService()
        {
            this.downloadManager = new DownloadManager();
        }

        public InstallService(DownloadManager downloadManager)
        {
            this.downloadManager = downloadManager;
        }

        /// <summary>
        /// Each setter reports only when the value changes, so assigning the same text twice raises
        /// no second notification.
        /// </summary>
        private string InstallTitle
        {
            get => installTitle ?? "";
            set
            {
                if (value != installTitle)
                {
                    installTitle = value;
                    iTitle?.Report(value);
                }
            }
        }

        private string InstallStatus
        {
            get => installStatus ?? "";
            set
            {
                if (value != installStatus)
                {
                    installStatus = value;
                    iStatus?.Report(value);
                }
            }
        }

        private double InstallProgress
        {
            get => installProgress;
            set
            {
                if (value != installProgress)
                {
                    installProgress = value;
                    iProgress?.Report(value);
                }
            }
        }


        /// <summary>
        /// Order matters: cross references first, then every Bible in the manifest, then the
        /// message index, and only when all of these succeed is the language marked installed.
        /// </summary>
        public async Task<bool> InstallLanguage(string languageCode)
        {
            InstallTitle = "Checking...";
            InstallStatus = "";
            InstallProgress = 0;

            // A failed cross-reference install does not stop the rest of the install, but the
            // language is then not marked installed.
            bool installed = await InstallCrossReferences();

            ManifestService manifestService = new ManifestService();
            var manifest = await manifestService.FetchManifest(languageCode);
            // A failed or empty manifest fetch returns here without marking the language
            // installed.
            if (manifest == null)
            {
                return false;
            }

            // A Bible that fails to install returns false; the loop carries on, but the language
            // is not marked installed.
            foreach (BibleManifestDTO bible in manifest.Bibles)
            {
                installed &= await InstallBible(bible);
                // Blocks the calling thread for half a second between Bibles rather than awaiting
                // a delay.
                Thread.Sleep(500);
            }
            installed &= await InstallMessage(manifest.Message);

            if (installed)
            {
                languageService.SetInstalled(languageCode);
            }
            return installed;
        }

        /// <summary>
        /// Returns true when the Bible is already current or installs without error; returns false
        /// only when a download or save throws.
        /// </summary>
        internal async Task<bool> InstallBible(BibleManifestDTO bibleManifestDTO)
        {
            // Fetch the version on the device
            BibleVersionService bibleVersionService = BibleVersionService.Instance;
            // The stored UpdatedOn is compared with the manifest BuildDate, so a Bible is
            // reinstalled only when the server build is strictly newer.
            BibleVersionEntity localBibleEntity = bibleVersionService.FetchBibleVersionInternal(bibleManifestDTO.LanguageCode, bibleManifestDTO.Version);

            // Install if not installed or if a later version
            if (localBibleEntity == null || localBibleEntity.UpdatedOn < bibleManifestDTO.BuildDate)
            {
                // GetTempFileName already creates an empty file and returns a full path, and
                // Path.Combine then keeps only that path, so the file sits in the system temp
                // folder, not under the parent folder.
                string filePath = Path.Combine(PlatformService.GetParentFolder(), Path.GetTempFileName());
                InstallTitle = "Installing";
                InstallStatus = $"{bibleManifestDTO.Name} ({bibleManifestDTO.Version})";
                InstallProgress = 0;
                IProgress<double> overallProgress = new Progress<double>(percentage =>
                {
                    InstallProgress = percentage;
                });

                string url = bibleManifestDTO.URL;
                try
                {
                    // Download the file
                    await downloadManager.DownloadAsync(filePath, url, overallProgress);

                    // Extract and save the file
                    BibleService bibleService = new BibleService(bibleManifestDTO.Version, bibleManifestDTO.BuildDate);
                    // The index is saved before the version entity is written, so a failure here
                    // leaves no version record and the next run tries again.
                    bibleService.SaveIndex(filePath);

                    // Delete the temporary file
                    File.Delete(filePath);

                    // Create the locale entity
                    BibleVersionEntity bibleEntity = BibleManifestDTOConverter.ToBibleVersionEntity(bibleManifestDTO);
                    bibleEntity.LanguageCode = bibleManifestDTO.LanguageCode;
                    bibleVersionService.SaveBibleVersion(bibleEntity);
                }
                catch (Exception e)
                {
                    // On failure the temporary file is deleted as well.
                    File.Delete(filePath);
                    logger.Error($"languageCode={bibleManifestDTO.LanguageCode}, bibleVersion={bibleManifestDTO.Version},error={e}", e);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A language with no installed sermon revisions gets the full index; otherwise only the
        /// changed sermons are fetched.
        /// </summary>
        internal async Task<bool> InstallMessage(MessageManifestDTO messageManifestDTO)
        {
            InstallProgress = 0;

            SermonService sermonService = new SermonService(messageManifestDTO.LanguageCode);
            List<SermonRevision> installedRevisions = sermonService.FetchSermonRevisions();
            if (installedRevisions.Count == 0)
            {
                // No message, download the full message
                return await InstallMessageIndex(messageManifestDTO);
            }
            else
            {
                // Message index already installed, check for and download any updates
                return await InstallMessageUpdates(messageManifestDTO, installedRevisions);
            }
        }

        /// <summary>
        /// Downloads and saves the whole message index, then records the message entity; any
        /// exception returns false.
        /// </summary>
        internal async Task<bool> InstallMessageIndex(MessageManifestDTO messageManifestDTO)
        {
            MessageService messageService = MessageService.Instance;
            SermonService sermonService = new SermonService(messageManifestDTO.LanguageCode);
            string filePath = Path.Combine(PlatformService.GetParentFolder(), Path.GetTempFileName());
            try
            {
                InstallTitle = "Installing";
                InstallStatus = messageManifestDTO.Name ?? "";
                InstallProgress = 0;
                IProgress<double> overallProgress = new Progress<double>(percentage =>
                {
                    InstallProgress = percentage;
                });

                string url = messageManifestDTO.URL;

                // Download the file
                await downloadManager.DownloadAsync(filePath, url, overallProgress);

                // Extract and save the file
                sermonService.SaveIndex(filePath);
                // SaveMessage adds a new entity or replaces it only when the incoming UpdatedOn is
                // newer.
                messageService.SaveMessage(MessageManifestDTOConverter.ToMessageEntity(messageManifestDTO));

                // Delete the temporary file
                File.Delete(filePath);

                return true;
            }
            catch (Exception e)
            {
                File.Delete(filePath);
                logger.Error($"languageCode={messageManifestDTO.LanguageCode}, error={e}", e);
                return false;
            }
        }

        /// <summary>
        /// Keeps only sermons whose available revision is higher than the installed one, plus
        /// sermons that are not installed at all, then downloads and imports each of them.
        /// </summary>
        internal async Task<bool> InstallMessageUpdates(MessageManifestDTO messageManifestDTO, List<SermonRevision> installedRevisions)
        {
            SermonService sermonService = new SermonService(messageManifestDTO.LanguageCode);
            SermonRevisionService sermonRevisionService = new SermonRevisionService(messageManifestDTO.LanguageCode);

            int numProcessed = 0;
            try
            {
                // Fetch the available sermon revisions
                List<SermonRevisionEntity> availableRevisions = await sermonRevisionService.FetchSermonRevisions();

                // Create a search map of the available revisions
                Dictionary<long, long> availableMap = [];
                // Dictionary.Add throws on a duplicate SermonId, and the catch below turns that
                // into a false return.
                availableRevisions.ForEach(revision => availableMap.Add(revision.SermonId, revision.Revision));

                // Determine if the installed sermons have an update
                foreach (SermonRevision installedRevision in installedRevisions)
                {
                    // Installed sermons that are missing from the server list are left as they
                    // are.
                    if (availableMap.ContainsKey(installedRevision.SermonId))
                    {
                        long availableRevision = availableMap[installedRevision.SermonId];
                        // If the installed sermon is up to date, remove it from the update map
                        if (installedRevision.Revision >= availableRevision)
                        {
                            availableMap.Remove(installedRevision.SermonId);
                        }
                    }
                }

                // Handle when all are up to date
                if (availableMap.Count == 0)
                {
                    // Nothing to update, so the title and status stay as they are.
                    return true;
                }

                IProgress<double> downloadProgress = new Progress<double>(percentage =>
                {
                    InstallProgress = percentage;
                });

                InstallTitle = "Updating";
                InstallStatus = messageManifestDTO.Name ?? "";
                InstallProgress = 0;

                // Download the messages 1-by-1 - applying as we go
                foreach (long sermonId in availableMap.Keys)
                {
                    // The file goes into the "temp" folder under the parent folder.
                    string filePath = PlatformService.GetTempFilePath();
                    string url = PlatformService.GetSermonUpdateURL(messageManifestDTO.LanguageCode, sermonId);

                    logger.Info($"Importing: languageCode={messageManifestDTO.LanguageCode}, sermonId={sermonId}");

                    // Download the file
                    Task downloadTask = Task.Run(() =>
                    {
                        // Each sermon download gets an empty progress object, so per-file progress
                        // is not shown.
                        return downloadManager.DownloadAsync(filePath, url, new Progress<double>());
                    });

                    // wait for download
                    while (!downloadTask.IsCompleted)
                    {
                        // Polls every 100 ms while blocking the thread. A failed download still
                        // leaves the loop; its file is deleted and its exception rethrown below.
                        Thread.Sleep(100);
                    }
                    if (downloadTask.IsFaulted) File.Delete(filePath);
                    await downloadTask;

                    // Import the file into the index
                    await sermonService.ImportSermonFile(filePath);

                    // Delete the temporary file
                    File.Delete(filePath);

                    downloadProgress.Report(1.0 * ++numProcessed / availableMap.Count);
                }

                return true;
            }
            catch (Exception e)
            {
                logger.Error($"languageCode={messageManifestDTO.LanguageCode}, error={e}", e);
                return false;
            }
        }

        /// <summary>
        /// Returns false when the server lists no revisions or an error occurs; returns true when
        /// the installed revision is already current or the install succeeds.
        /// </summary>
        public async Task<bool> InstallCrossReferences()
        {
            InstallProgress = 0;

            CrossReferenceRevisionService crossReferenceRevisionService = new CrossReferenceRevisionService();
            try
            {
                // Fetch the available cross reference revisions
                List<CrossReferenceRevisionEntity> availableRevisions = await crossReferenceRevisionService.FetchCrossReferenceRevisions();

                // If no revisions available, just return
                if (availableRevisions.Count() == 0)
                {
                    return false;
                }

                // Get the most recent availableRevision
                CrossReferenceRevisionEntity latestAvailableRevision = availableRevisions.Last();

                // Get the latest installed revision
                int lastInstalledRevision = crossReferenceRevisionService.LatestRevision();

                // Install the cross references, if no installed revision or the latestAvailableRevision is newer
                if (lastInstalledRevision == -1 ||
                    latestAvailableRevision.Revision > lastInstalledRevision)
                {
                    string filePath = Path.Combine(PlatformService.GetParentFolder(), Path.GetTempFileName());
                    var downloadProgress = new Progress<double>(percentage =>
                    {
                        InstallProgress = percentage;
                    });

                    // Download the file
                    Task downloadTask = Task.Run(() =>
                    {
                        // As with sermon updates, a failed download deletes its file and is
                        // rethrown before SaveIndex.
                        return downloadManager.DownloadAsync(filePath, latestAvailableRevision.URL, downloadProgress);
                    });
                    // wait for download
                    while (!downloadTask.IsCompleted)
                    {
                        Thread.Sleep(100);
                    }
                    if (downloadTask.IsFaulted) File.Delete(filePath);
                    await downloadTask;

                    // Extract and save the file
                    CrossReferenceService crossReferenceService = new CrossReferenceService(latestAvailableRevision.Revision);
                    crossReferenceService.SaveIndex(filePath);

                    // Delete the temporary file
                    File.Delete(filePath);

                    // Save the crossReferenceRevision
                    crossReferenceRevisionService.SaveCrossReferenceRevision(latestAvailableRevision);
                }
                return true;
            }
            catch (Exception e)
            {
                logger.Error($"error={e}", e);
                return false;
            }
        }

        /// <summary>
        /// Removes indexes and entities before clearing the installed flag; if anything throws, the
        /// flag stays set and false is returned.
        /// </summary>
        public bool UninstallLanguage(string languageCode, bool deleteSettings)
        {
            try
            {
                UninstallBibles(languageCode, deleteSettings);
                UninstallMessage(languageCode, deleteSettings);
                languageService.SetInstalled(languageCode, false);

                return true;
            }
            catch (Exception e)
            {
                logger.Error($"error={e}", e);
                return false;
            }
        }

        private void UninstallBibles(string languageCode, bool deleteSettings)
        {
            BibleVersionService bibleVersionService = BibleVersionService.Instance;
            IEnumerable<BibleVersion> bibleVersions = bibleVersionService.FetchBibleVersions(languageCode);

            // Delete each version (and bookmarks)
            foreach (BibleVersion bibleVersion in bibleVersions)
            {
                BibleService bibleService = BibleFacade.GetBibleService(languageCode, bibleVersion.Version);
                bibleService.DeleteIndex();

                // Delete the BibleVersion
                bibleVersionService.DeleteBibleVersion(languageCode, bibleVersion.Version);

                // User bookmarks and highlights are removed only when the caller asks for it.
                if (deleteSettings)
                {
                    // Delete bookmarks
                    BibleBookmarkService bibleBookmarkService = new BibleBookmarkService(languageCode, bibleVersion.Version);
                    bibleBookmarkService.DeleteIndex();
                    // Delete highlights
                    BibleHighlightService bibleHighlightService = new BibleHighlightService(languageCode, bibleVersion.Version);
                    bibleHighlightService.DeleteIndex();
                }
            }
        }

        private void UninstallMessage(string languageCode, bool deleteSettings)
        {
            // Delete the messages index
            SermonService sermonService = new SermonService(languageCode);
            sermonService.DeleteIndex();

            // Delete the MessageEntity
            MessageService.Instance.DeleteMessage(languageCode);

            if (deleteSettings)
            {
                // Delete bookmarks
                SermonBookmarkService sermonBookmarkService = new SermonBookmarkService(languageCode);
                sermonBookmarkService.DeleteIndex();
                SermonHighlightService sermonHighlightService = new SermonHighlightService(languageCode);
                sermonHighlightService.DeleteIndex();
            }
        }
    }
}
