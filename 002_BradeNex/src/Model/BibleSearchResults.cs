/*
 * Holds one page of Scripture results with the paging numbers in a PageInfo.
 */
namespace BradeNex.Model;

public class BibleSearchResults
{
#region Constructor

public BibleSearchResults()
{
}
#endregion

    #region properties
public PageInfo PageInfo { get; set; } = new();
    public List<Scripture> Scriptures { get; set; } = new();

#endregion
}
