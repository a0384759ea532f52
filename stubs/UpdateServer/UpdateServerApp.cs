// Replacement for the update server, which can't be had here (stand-in): its API over a data folder.
using System.IO.Compression;
using BradeNex.DTO;
using BradeNex.DTO.Converter;
using BradeNex.Model.Entity.Converter;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Newtonsoft.Json;

namespace UpdateServer;

/// <summary>
/// Replacement for the update server (stand-in): every answer is built from the data folder when it
/// is asked for, so an edited data file shows up as an update.
/// </summary>
public static class UpdateServerApp
{
    public static WebApplication Create(string[] args, string? dataFolder = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var data = new DataFolder(dataFolder ?? app.Configuration["DataFolder"] ?? Path.Combine(AppContext.BaseDirectory, "Data"));
        var api = app.MapGroup("/api");

        api.MapGet("/languages", () => Results.Content(File.ReadAllText(data.PathOf("languages.json")), "application/json"));
        api.MapGet("/language/manifest", (HttpRequest request, string languageCode) =>
        {
            if (!File.Exists(data.PathOf(languageCode, "manifest.json")))
            {
                return Results.NotFound();
            }
            var manifest = data.Read<ManifestDTO>(languageCode, "manifest.json");
            manifest.LanguageCode = languageCode;
            manifest.Message.URL = $"{BaseURL(request)}/files/{languageCode}/message.zip";
            manifest.Bibles.ForEach(bible => bible.URL = $"{BaseURL(request)}/files/{languageCode}/bibles/{bible.Version}.zip");
            return Json(manifest);
        });
        api.MapGet("/crossrefs", (HttpRequest request) =>
        {
            var revisions = data.Read<List<CrossReferenceRevisionDTO>>("crossrefs.json");
            revisions.ForEach(revision => revision.URL = $"{BaseURL(request)}/files/crossrefs/{revision.Revision}.zip");
            return Json(revisions);
        });
        api.MapGet("/sermons", (string languageCode) =>
            Json(data.Sermons(languageCode).ConvertAll(sermon => new SermonRevisionDTO { SermonId = sermon.Id, Revision = sermon.Revision })));
        api.MapGet("/export/sermons/{id}", (long id, string languageCode) =>
        {
            var sermonFile = data.PathOf(languageCode, "sermons", $"{id}.json");
            if (!File.Exists(sermonFile))
            {
                return Results.NotFound();
            }
            using var zipStream = new MemoryStream();
            using (var zip = new ZipArchive(zipStream, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(sermonFile, $"{id}.json");
            }
            return Results.File(zipStream.ToArray(), "application/zip");
        });
        api.MapGet("/files/{languageCode}/bibles/{version}.zip", (string languageCode, string version) =>
            IndexZip(data.Read<List<BibleBookDTO>>(languageCode, "bibles", $"{version}.json")
                .SelectMany(BibleBookDTOConverter.ToScriptureEntityList).Select(entity => entity.GetDocument())));
        api.MapGet("/files/{languageCode}/message.zip", (string languageCode) =>
            IndexZip(data.Sermons(languageCode).SelectMany(SermonDTOConverter.ToQuoteEntityList).Select(entity => entity.GetDocument())));
        api.MapGet("/files/crossrefs/{revision}.zip", (int revision) =>
            IndexZip(data.AllSermons().SelectMany(sermon => sermon.Blocks.Where(block => block.VerseIds.Count > 0).Select(block =>
                CrossReferenceDTOConverter.ToCrossReferenceEntity(new CrossReferenceDTO
                {
                    SermonId = sermon.Id,
                    BlockId = block.BlockId,
                    BlockNum = block.BlockNum,
                    VerseIds = block.VerseIds
                }).GetDocument()))));

        return app;
    }

    private static string BaseURL(HttpRequest request) => $"{request.Scheme}://{request.Host}/api";

    private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

    /// <summary>
    /// Writes the documents into a new index with the analyzer the app searches with, and zips the
    /// index files at the zip's root.
    /// </summary>
    private static IResult IndexZip(IEnumerable<Document> documents)
    {
        using var directory = new RAMDirectory();
        var analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48, CharArraySet.EMPTY_SET);
        using (var writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer)))
        {
            writer.AddDocuments(documents);
            writer.Commit();
        }
        using var zipStream = new MemoryStream();
        using (var zip = new ZipArchive(zipStream, ZipArchiveMode.Create))
        {
            foreach (var fileName in directory.ListAll())
            {
                using var input = directory.OpenInput(fileName, IOContext.READ_ONCE);
                var bytes = new byte[input.Length];
                input.ReadBytes(bytes, 0, bytes.Length);
                using var entry = zip.CreateEntry(fileName).Open();
                entry.Write(bytes);
            }
        }
        return Results.File(zipStream.ToArray(), "application/zip");
    }

    /// <summary>
    /// The data folder: languages.json and crossrefs.json at its root, and for each language a
    /// folder with manifest.json, bibles/{version}.json and sermons/{id}.json.
    /// </summary>
    private class DataFolder(string root)
    {
        public string PathOf(params string[] parts) => Path.Combine([root, .. parts]);

        public T Read<T>(params string[] parts) => JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(parts)))!;

        public List<SermonDTO> Sermons(string languageCode)
        {
            var folder = PathOf(languageCode, "sermons");
            return System.IO.Directory.Exists(folder)
                ? System.IO.Directory.GetFiles(folder, "*.json").Select(file => JsonConvert.DeserializeObject<SermonDTO>(File.ReadAllText(file))!).ToList()
                : new List<SermonDTO>();
        }

        public IEnumerable<SermonDTO> AllSermons() =>
            System.IO.Directory.GetDirectories(root).SelectMany(folder => Sermons(Path.GetFileName(folder)));
    }
}
