/*
 * One matched block from a sermon, with sermon and block ids, the block number, the sermon's
 * language, date code, sort date, title, location and date, and the block text.
 * SermonService.Search builds these from index hits after passing BlockText through a highlighter.
 */
namespace BradeNex.Model;

public class Quote
{
#region Constructor

public Quote()
{
}
#endregion

    #region properties
public long SermonId { get; set; }
    public long BlockId { get; set; }
    public int BlockNumber { get; set; }
    public string LanguageCode { get; set; } = string.Empty;
    public string DateCode { get; set; } = string.Empty;
    public string SortDate { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Location { get; set; } = string.Empty;
    public string Date { get; set; } = string.Empty;
    public string BlockText { get; set; } = string.Empty;

#endregion
}
