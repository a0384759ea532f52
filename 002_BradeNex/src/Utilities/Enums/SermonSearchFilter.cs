/*
 * Names the sermon search scopes: all sermons or the current one.
 */
namespace BradeNex.Utilities.Enums
{
    public enum SermonSearchFilter
    {
        AllSermons,
        CurrentSermon,
    }
}
