/*
 * Bundles one Scripture, its PageInfo paging numbers and a list of Sermon cross references, all
 * three starting non-null.
 */
namespace BradeNex.Model;

public class BibleCrossReferenceResults
{
#region Constructor

public BibleCrossReferenceResults()
{
}
#endregion

    #region properties

public Scripture Scripture { get; set; } = new();
    public PageInfo PageInfo { get; set; } = new();
    public List<Sermon> CrossReferences { get; set; } = new();

#endregion
}
