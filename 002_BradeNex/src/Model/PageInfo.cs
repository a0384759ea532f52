/*
 * Paging numbers for a result set: total hits, page number, page size and page count.
 * SermonService.Search fills in all four.
 */
namespace BradeNex.Model;

public class PageInfo
{
    #region Constructor

public PageInfo()
    {
    }
    #endregion

    #region Properties

public int TotalHits { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int PageCount { get; set; }

#endregion
}
