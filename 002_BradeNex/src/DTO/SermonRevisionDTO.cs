/*
 * Pairs a sermon id with its revision number for the revision converters.
 */
namespace BradeNex.DTO
{
	internal class SermonRevisionDTO
	{
		public long SermonId
		{
			get;
			set;
		}
		public int Revision
		{
			get;
			set;
		}

	}
}
