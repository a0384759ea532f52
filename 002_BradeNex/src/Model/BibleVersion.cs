/*
 * Plain data for a Bible version: its language code, version string and name, all empty by
 * default.
 */
namespace BradeNex.Model;

public class BibleVersion
{
#region Constructor

public BibleVersion()
{
}
#endregion

    #region properties
public string LanguageCode { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;

#endregion
}
