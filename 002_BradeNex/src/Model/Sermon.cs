/*
 * Plain data for a sermon: id, language code, date code, sort date, title, location, date and a
 * list of blocks. SermonService builds these from index entries. It either appends a single block
 * or replaces Blocks with every block sorted by BlockNumber.
 */
using BradeNex.DTO;
using BradeNex.Model.Entity;
using BradeNex.Utilities;

namespace BradeNex.Model;

public class Sermon
{
#region Constructors

public Sermon()
{
}
#endregion

    #region Properties
 public long Id { get; set; }
    public string LanguageCode { get; set; } = string.Empty;
    public string DateCode { get; set; } = string.Empty;
    public string SortDate { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Location { get; set; } = string.Empty;
    public string Date { get; set; } = string.Empty;
    public List<SermonBlock> Blocks { get; set; } = new ();

#endregion
}
