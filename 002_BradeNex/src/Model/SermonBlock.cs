/*
 * One block of a sermon: a long id, its number within the sermon, and its text.
 */
namespace BradeNex.Model;

public class SermonBlock
{
#region Constructor

public SermonBlock()
{
}
#endregion

    #region Properties
 public long BlockId { get; set; }
    public int BlockNumber { get; set; }
    public string BlockText { get; set; } = string.Empty;

#endregion
}
