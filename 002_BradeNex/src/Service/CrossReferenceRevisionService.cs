/*
 * Keeps track of cross-reference revisions. It downloads the revision list as JSON from a
 * platform-supplied URL, stores revision entities in its own Lucene index named
 * "crossReferenceRevisions", and reports the highest stored revision number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model.Entity;

using Lucene.Net.Index;
using Lucene.Net.Search;

using Newtonsoft.Json;

namespace BradeNex.Service;

public class CrossReferenceRevisionService : BaseService
{
  public string LanguageCode { get; set; } = string.Empty;

  internal async Task<List<CrossReferenceRevisionEntity>> FetchCrossReferenceRevisions()
  {
    try {
      using var client = new HttpClient();
      // Any failure, whether network or JSON, is logged and yields an empty list, so callers
      // cannot tell a failure from having no revisions.
      var response = await client.GetStringAsync(PlatformService.GetCrossRefURL());

      var deserialized = JsonConvert.DeserializeObject<CrossReferenceRevisionDTO[]>(response);

      return deserialized != null ?
        deserialized.ToList().ConvertAll(CrossReferenceRevisionDTOConverter.ToCrossReferenceRevisionEntity) :
	new List<CrossReferenceRevisionEntity>();
    }
    catch (Exception ex) {
      logger.Error($"FetchCrossReferenceRevisions: {ex}, languageCode={LanguageCode}", ex);
    }

    return new List<CrossReferenceRevisionEntity>();
  }

  internal void SaveCrossReferenceRevision(CrossReferenceRevisionEntity crossReferenceRevision)
  {
    using var indexWriter = OpenIndexWriter();
    // If no writer can be opened, the revision is dropped without logging. A successful add is
    // committed at once.
    if (indexWriter == null) {
      return;
    }

    try {
      indexWriter.AddDocument(crossReferenceRevision.GetDocument());
      indexWriter.Commit();
    }
    catch (Exception ex) {
      logger.Error($"SaveCrossReferenceRevision: {ex}", ex);
    }
  }

  public int LatestRevision()
  {
    if (!InfobaseExists()) {
      return -1;
    }

    Query query = new MatchAllDocsQuery();
    // Sorting Revision in descending order and taking one hit gives the newest revision; stored
    // revisions 3, 7 and 5 return 7.
    Sort sort = new Sort(new SortField("Revision", SortFieldType.INT32, true));

    var list = FetchListInternal<CrossReferenceRevisionEntity>(query, 1, sort);
    return list.Count > 0 ? list[0].Revision : -1;
  }

  protected override string GetInfobaseName()
  {
    return "crossReferenceRevisions";
  }

  protected override OpenMode GetOpenMode()
  {
    // Append mode keeps earlier revisions when new ones are saved.
    return OpenMode.CREATE_OR_APPEND;
  }
}
