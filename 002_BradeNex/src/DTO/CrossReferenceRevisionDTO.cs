/*
 * Names one cross-reference revision number together with a URL.
 */
namespace BradeNex.DTO
{
    class CrossReferenceRevisionDTO
    {
        public int Revision { get; set; }
        public string Name { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
    }
}
