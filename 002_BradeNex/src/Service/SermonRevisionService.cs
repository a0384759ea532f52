/*
 * Downloads the sermon revisions for one language as JSON over HTTP and converts each DTO to a
 * SermonRevisionEntity. Any exception is logged with the language code and the method returns an
 * empty list. Callers therefore cannot tell a failed download from a server that returned no
 * revisions.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using BradeNex.Utilities;
using Newtonsoft.Json;

namespace BradeNex.Service
{
    public class SermonRevisionService
    {
        #region constructors

        public SermonRevisionService(string languageCode)
        {
            LanguageCode = languageCode;
            // The logger is named after the runtime type, so a subclass logs under its own class
            // name.
            logger = new MHLogger(GetType().Name);
        }

        #endregion

        #region private instance variables

        protected readonly MHLogger logger;

        #endregion

        #region properties

        public string LanguageCode { get; set; }

        #endregion

        internal async Task<List<SermonRevisionEntity>> FetchSermonRevisions()
        {
            try
            {
                // A new HttpClient is created for each call and disposed when the method leaves
                // this block.
                using var client = new HttpClient();
                var response = await client.GetStringAsync(PlatformService.GetSermonRevisionsURL(LanguageCode));
                var dtos = JsonConvert.DeserializeObject<List<SermonRevisionDTO>>(response);
                // A JSON body of null deserializes to null and is returned as an empty list.
                if (dtos == null)
                {
                    return new List<SermonRevisionEntity>();
                }
                return dtos.ConvertAll(SermonRevisionDTOConverter.ToSermonRevisionEntity);
            }
            catch (Exception ex)
            {
                logger.Error($"FetchSermonRevisions: {ex}, LanguageCode={LanguageCode}", ex);
            }

            return new List<SermonRevisionEntity>();
        }
    }
}
