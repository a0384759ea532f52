/*
 * Pairs a language code with a count, as plain settable data.
 */
namespace BradeNex.Model;

public class SermonCount
{
#region Constructor

public SermonCount()
{
}
#endregion

    #region Properties

public string LanguageCode { get; set; } = string.Empty;
    public int Count { get; set; }

#endregion
}
