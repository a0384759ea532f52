/*
 * Groups a Language and a Message, either of which may be null, with a list of BibleVersion
 * entries.
 */
namespace BradeNex.Model;

public class Contents
{
#region Constructor

public Contents()
{
}
#endregion

    #region properties
public Language? Language { get; set; }
    public Message? Message { get; set; }
    public List<BibleVersion> BibleVersions { get; set; } = new();

#endregion
}
