/*
 * A TOCGroup is a named list of TOCEntry items, each holding a name, a page name and one parameter
 * name with its value.
 */
namespace BradeNex.Model
{
    public class TOCGroup : List<TOCEntry>
    {
        public TOCGroup(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class TOCEntry
    {
        public string Name { get; set; } = string.Empty;
        public string PageName { get; set; } = string.Empty;
        public string ParameterName { get; set; } = string.Empty;
        public string Parameter { get; set; } = string.Empty;
    }
}
