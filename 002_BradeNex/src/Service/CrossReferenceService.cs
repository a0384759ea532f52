/*
 * Reads one revision of the cross-reference index, stored in the infobase "crossrefs-{Revision}",
 * and can install that index by extracting a zip into the infobase folder. Lookups are by sermon
 * id, block id or verse ids. Each lookup is a Lucene query sorted by block number and capped at
 * MAX_CROSS_REFERENCES hits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

using BradeNex.Utilities;
using BradeNex.Model.Entity;

using Lucene.Net.Index;
using Lucene.Net.Search;

namespace BradeNex.Service;

public class CrossReferenceService : BaseService
{
  /// <summary>
  /// Per-query hit limit; matches beyond it are left out of every result and count.
  /// </summary>
  private const int MAX_CROSS_REFERENCES = 5000;
  public int Revision { get; set; }

  public CrossReferenceService(int revision)
  {
    Revision = revision;
  }

  internal bool SaveIndex(string zipFilePath)
  {
    string destFolder = PlatformService.GetInfobaseFolder(GetInfobaseName()).FullName;
    try {
      using var fileStream = File.OpenRead(zipFilePath);
      // Extraction overwrites existing files in the destination. Any failure is logged and returns
      // false.
      ZipFile.ExtractToDirectory(fileStream, destFolder, true);
      return true;
    }
    catch (Exception ex) {
      logger.Error($"Installing cross reference index: {ex}, SourcePath={zipFilePath}, DestPath={destFolder}", ex);
    }

    return false;
  }

  /// <summary>
  /// Groups a sermon's references by block number. Each list keeps the query's block-number order.
  /// </summary>
  internal Dictionary<int, List<CrossReferenceEntity>> FetchSermonReferences(long sermonId)
  {
    var query = new BooleanQuery {
      { NumericRangeQuery.NewInt64Range("SermonId", sermonId, sermonId, true, true), Occur.MUST },
    };

    var sort = new Sort(new SortField("BlockNumber", SortFieldType.INT32));

    var list = FetchListInternal<CrossReferenceEntity>(query, MAX_CROSS_REFERENCES, sort);
    var map = new Dictionary<int, List<CrossReferenceEntity>> {};

    foreach (var entity in list) {
      if (!map.ContainsKey(entity.BlockNumber)) {
        map[entity.BlockNumber] = new List<CrossReferenceEntity>();
      }
      map[entity.BlockNumber].Add(entity);
    }

    return map;
  }

  internal List<CrossReferenceEntity> FetchBlockReferences(long blockId)
  {
    var query = new BooleanQuery {
      { NumericRangeQuery.NewInt64Range("BlockId", blockId, blockId, true, true), Occur.MUST },
    };

    var sort = new Sort(new SortField("BlockNumber", SortFieldType.INT32));
    return FetchListInternal<CrossReferenceEntity>(query, MAX_CROSS_REFERENCES, sort);
  }

  /// <summary>
  /// Same query as FetchSermonReferences, but it keeps only totals; blocks 4, 4 and 9 give {4: 2,
  /// 9: 1}.
  /// </summary>
  public Dictionary<int, int> FetchSermonCounts(long sermonId)
  {
    var query = new BooleanQuery {
      { NumericRangeQuery.NewInt64Range("SermonId", sermonId, sermonId, true, true), Occur.MUST },
    };

    var sort = new Sort(new SortField("BlockNumber", SortFieldType.INT32));
    var list = FetchListInternal<CrossReferenceEntity>(query, MAX_CROSS_REFERENCES, sort);

    var map = new Dictionary<int, int> {};
    foreach (var entity in list) {
      if (!map.ContainsKey(entity.BlockNumber)) {
        map[entity.BlockNumber] = 0;
      }
      map[entity.BlockNumber]++;
    }

    return map;
  }

  internal List<CrossReferenceEntity> FetchVerseReferences(List<int> verseIds)
  {
    var query = QueryHelper.CreateVerseQuery(verseIds);

    var sort = new Sort(new SortField("BlockNumber", SortFieldType.INT32));
    var list = FetchListInternal<CrossReferenceEntity>(query, MAX_CROSS_REFERENCES, sort);
    // A block matching several of the given verse ids is kept once, as its first hit in sort
    // order. Callers therefore count blocks, not verse matches.
    return list.DistinctBy(x => x.BlockId).ToList();
  }

  public int FetchVerseCount(List<int> verseIds)
  {
    return FetchVerseReferences(verseIds).Count();
  }

  protected override string GetInfobaseName()
  {
    return $"crossrefs-{Revision}";
  }

  protected override OpenMode GetOpenMode()
  {
    // Lucene's CREATE mode replaces any existing index when a writer is opened, unlike the append
    // mode used for revisions.
    return OpenMode.CREATE;
  }
}
