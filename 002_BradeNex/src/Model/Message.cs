/*
 * Plain data pairing a language code with a name; both default to empty.
 */
namespace BradeNex.Model;

public class Message
{
#region Constructor

public Message()
{
}
#endregion

    #region properties
public string LanguageCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;

#endregion
}
