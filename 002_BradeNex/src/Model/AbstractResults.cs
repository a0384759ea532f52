/*
 * Generic container for one page of results of type T, with hit counts and paging numbers; Results
 * starts as an empty list.
 */
namespace BradeNex.Model;

public class AbstractResults<T>
{
#region Constructor

public AbstractResults()
{
}
#endregion

#region Properties

public int PageHits { get; set; }
    public int TotalHits { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int PageCount { get; set; }
    public List<T> Results { get; set; } = new();

#endregion
}
