/*
 * Answers cross-reference questions in both directions: from a Bible verse or chapter to the
 * sermon blocks that cite it, and from a sermon block to the scripture it cites. The constructor
 * builds a sermon service, a Bible service for the requested version, and a cross-reference
 * service tied to the newest stored revision. It fails early if the version or any revision is
 * missing. Verse-side methods keep only references whose sermon id is in the set the sermon
 * service returns, then convert entities into model objects with paging details.
 */
using BradeNex.Model;
using BradeNex.Model.Entity;
using BradeNex.Model.Entity.Converter;
using BradeNex.Service.Exceptions;
using BradeNex.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace BradeNex.Service;

public class CrossReferenceFacade
{
  private readonly string _languageCode;
  private readonly string _bibleVersion;

  private readonly SermonService _sermonService;
  private readonly CrossReferenceService _crossReferenceService;
  private readonly BibleService _bibleService;

  public CrossReferenceFacade(string languageCode, string bibleVersion)
  {
    _languageCode = languageCode;
    _bibleVersion = bibleVersion;

    _sermonService = new SermonService(_languageCode);

    // The version must be looked up before the Bible service is built, because its UpdatedOn value
    // is passed into that service.
    var bibleVersionEntity = BibleVersionService.Instance.FetchBibleVersionInternal(_languageCode, bibleVersion);
    if (bibleVersionEntity == null)
      throw new BibleVersionNotFoundException($"BibleVersion {bibleVersion} could not be found in the database");
    _bibleService = new BibleService(_bibleVersion, bibleVersionEntity.UpdatedOn);

    var crossReferenceRevisionService = new CrossReferenceRevisionService();
    // LatestRevision returns -1 when the revision index is absent or empty. Otherwise the number
    // selects which "crossrefs-{Revision}" index the cross-reference service reads.
    int latestRevision = crossReferenceRevisionService.LatestRevision();
    if (latestRevision == -1)
      throw new CrossReferencesNotFoundException($"Cross References could not be found in the database");
    _crossReferenceService = new CrossReferenceService(latestRevision);
  }

  public BibleCrossReferenceResults FetchBibleCrossRefs(int bookNum, int chapterNum, int verseNum,
                                                        int pageNumber = 1, int pageSize = 50)
  {
    var scriptureEntity = _bibleService.FetchVerseInternal(bookNum, chapterNum, verseNum);
    if (scriptureEntity == null)
      throw new VerseNotFoundException($"Verse ({bookNum},{chapterNum},{verseNum}) could not be found for Bible version {_bibleVersion}");

    var scripture = ScriptureEntityConverter.ToScripture(scriptureEntity);

    var sermonIds = _sermonService.FetchSermonIds();

    // FetchVerseReferences runs its index query once here. Only the Where filter is re-evaluated
    // each time the sequence is enumerated below.
    var verseReferences = _crossReferenceService
      .FetchVerseReferences(scriptureEntity.VerseIds)
      .Where(entity => sermonIds.Contains(entity.SermonId));

    var crossReferences = new List<CrossReferenceEntity>();
    // Rebuilds the list grouped by sermon, in the order FetchSermonIds returns them, with block
    // number ascending inside each sermon. Page boundaries follow this order, so a sermon's blocks
    // may be split across pages.
    sermonIds.ForEach(sermonId => {
      crossReferences.AddRange(verseReferences
        .Where(cr => cr.SermonId == sermonId)
        .OrderBy(cr => cr.BlockNumber));
    });

    int totalHits = crossReferences.Count();
    // Chunk splits the list into pages and throws if pageSize is below 1. For example, 120 hits
    // with pageSize 50 gives chunks of 50, 50 and 20, and PageCount is ceil(2.4) = 3.
    var values = crossReferences.Chunk(pageSize);

    var results = new BibleCrossReferenceResults {
      Scripture = scripture,
      PageInfo = new PageInfo {
        TotalHits = totalHits,
        PageNumber = pageNumber,
        PageSize = pageSize,
        PageCount = (int)Math.Ceiling(1.0 * totalHits / pageSize)
      }
    };

    // Invalid page number
    if (pageNumber < 1 || pageNumber > values.Count()) {
      // An out-of-range page returns the paging totals with an empty sermon list. With zero hits
      // there are no chunks, so even page 1 ends here.
      return results;
    }

    // Otherwise
    var pageEntities = values.ElementAt(pageNumber - 1);
    // Keyed by SortDate, so blocks sharing a sort date are gathered under one Sermon object.
    // Blocks whose lookup returns null are skipped but still counted in TotalHits.
    var sermonCache = new Dictionary<string, Sermon>();
    foreach (var entity in pageEntities) {
      var blockEntity = _sermonService.FindBlockInternal(entity.BlockId);
      if (blockEntity != null) {
	Sermon? sermon = sermonCache.GetValueOrDefault(blockEntity.SortDate);
	if (sermon == null) {
	  sermon = QuoteEntityConverter.ToSermon(blockEntity);
	  sermonCache.Add(blockEntity.SortDate, sermon);
	}
        sermon.Blocks.Add(QuoteEntityConverter.ToSermonBlock(blockEntity));
      }
    }

    // Model expects the sermons in date sorted order in the results
    sermonCache.Values.OrderBy(s => s.SortDate).ToList().ForEach(sermon => {
      results.CrossReferences.Add(sermon);
    });

    return results;
  }

  public List<BibleCrossReferenceCount> FetchBibleCrossRefCounts(int bookNum, int chapterNum)
  {
    // Loads every verse of the chapter. An empty result is reported as missing cross references
    // rather than a missing chapter.
    var scriptures = _bibleService.FetchVersesInternal(bookNum, chapterNum, null, false);
    if (scriptures.Count == 0)
      throw new CrossReferencesNotFoundException($"Verses for ({bookNum},{chapterNum}) could not be found for Bible version {_bibleVersion}");
  
    var sermonIds = _sermonService.FetchSermonIds();
    var counts = new List<BibleCrossReferenceCount>();
    scriptures.ForEach(scripture => {
      var entities = _crossReferenceService
	.FetchVerseReferences(scripture.VerseIds)
	.Where(entity => sermonIds.Contains(entity.SermonId));

      // Only verses with at least one matching reference get an entry, so verses with no
      // references are absent rather than listed with zero. The filtered sequence is enumerated
      // once per Count call.
      if (entities.Count() > 0) {
	  var count = new BibleCrossReferenceCount {
	  StartingVerseNumber = scripture.StartingVerseNumber,
	  Count = entities.Count()
	};
	counts.Add(count);
      }
    });

    return counts;
  }

  public SermonCrossReferenceResults FetchSermonCrossRefs(long sermonId, long blockId)
  {
    var sermonBlockEntity = _sermonService.FindBlockInternal(blockId);
    if (sermonBlockEntity == null)
      throw new SermonBlockNotFoundException($"Block ID {blockId} could not be found for language {_languageCode}");
    // Rejects a block that exists but belongs to a different sermon, so a mismatched pair of ids
    // never returns data.
    if (sermonId != sermonBlockEntity.SermonId)
      throw new SermonBlockNotFoundException($"Sermon ID {sermonId} could not be found for language {_languageCode}");
 
    var entities = _crossReferenceService.FetchBlockReferences(blockId);
    // Orders references by their first verse id, which puts the resulting scripture groups into
    // verse-id order.
    entities.Sort((a, b) => { return a.VerseIds[0] - b.VerseIds[0]; });
    var sermonQuote = QuoteEntityConverter.ToQuote(sermonBlockEntity);

    // All references are returned on a single page sized to the total.
    var results = new SermonCrossReferenceResults {
      Quote = sermonQuote,
      PageInfo = new PageInfo {
        TotalHits = entities.Count,
        PageNumber = 1,
	PageSize = entities.Count,
	PageCount = 1
      }
    };

    foreach (var entity in entities) {
      var crossReference = new BibleCrossReference();
      // When none of an entity's verses are found, that entity adds nothing to CrossReferences,
      // although TotalHits still counts it.
      var scriptures = _bibleService.FetchVerses(entity.VerseIds);
      if (scriptures.Any()) {
        // Builds one chapter entry per distinct book and chapter pair, books and chapters
        // ascending. Each entry holds its verses sorted by starting verse number.
        foreach (var book in scriptures.DistinctBy(x => x.BookNumber).OrderBy(y => y.BookNumber)) {
          foreach (var chapter in scriptures.Where(x => x.BookNumber == book.BookNumber).DistinctBy(y => y.ChapterNumber).OrderBy(x => x.ChapterNumber)) {
            var verses = scriptures.Where(x => x.BookNumber == chapter.BookNumber && x.ChapterNumber == chapter.ChapterNumber).OrderBy(x => x.StartingVerseNumber);
	    // The chapter entry takes its fields from the lowest verse in the group; the reference
	    // text then covers the whole verse run.
	    BibleCrossReference.BibleCrossReferenceChapter reference = ScriptureEntityConverter.ToBibleCrossReferenceChapter(verses.First());
	    reference.ReferenceText = CrossReferenceHelper.BuildScriptureReference(book.BookName, chapter.ChapterNumber, verses);
	    crossReference.Chapters.Add(reference);
	      
	    foreach (var scripture in verses) {
	      var verse = ScriptureEntityConverter.ToBibleVerse(scripture);
	      reference.Verses.Add(verse);
	    }
          }
        }

        results.CrossReferences.Add(crossReference);
      }
    }

    return results;
  }

  public List<SermonCrossReferenceCount> FetchSermonCrossRefCounts(long sermonId)
  {
    // Returns one count per block number that has references; blocks without any are not listed,
    // and no sorting is applied here.
    var entityMap = _crossReferenceService.FetchSermonReferences(sermonId);
    var counts = new List<SermonCrossReferenceCount>();

    foreach (int key in entityMap.Keys) {
      counts.Add(new SermonCrossReferenceCount {
        BlockNum = key,
	Count = entityMap[key].Count()
      });
    }

    return counts;
  }
}
