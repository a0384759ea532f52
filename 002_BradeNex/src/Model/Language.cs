/*
 * Plain data for a language: code, name, right-to-left and installed flags, and a fill color held
 * as a string.
 */
namespace BradeNex.Model;

public class Language
{
#region Constructor

public Language()
{
}
#endregion

    #region properties

public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public bool RTL { get; set; }
    public bool Installed { get; set; }
    public string LanguageFillColor { get; set; } = string.Empty;

#endregion
}
