/*
 * Pairs a sermon id with a revision number, as ToSermonRevision fills it.
 */
namespace BradeNex.Model
{
    class SermonRevision
    {
        public long SermonId { get; set; }
        public int Revision { get; set; }
    }
}
