/*
 * Downloads the install manifest for one language as JSON and returns it, or null when the
 * request, parsing or code stamping fails, with the error logged.
 */
using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BradeNex.Service
{
    class ManifestService
    {
        protected readonly MHLogger logger;

        public ManifestService()
        {
            this.logger = new MHLogger(GetType().Name);
        }

        public async Task<ManifestDTO?> FetchManifest(string languageCode)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var data = await client.GetStringAsync(PlatformService.GetManifestURL(languageCode));

                    ManifestDTO? manifestDTO = JsonConvert.DeserializeObject<ManifestDTO>(data);
                    if (manifestDTO != null)
                    {
                        // Stamps the requested code onto the message and every Bible, since
                        // InstallService reads LanguageCode from these entries; a manifest without
                        // a Message throws here and ends as null.
                        manifestDTO.Message.LanguageCode = languageCode;
                        manifestDTO.Bibles.ForEach(bible => bible.LanguageCode = languageCode);
                    }
                    return manifestDTO;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"FetchManifest: {ex}, LanguageCode={languageCode}", ex);
            }
            return null;
        }
    }
}
