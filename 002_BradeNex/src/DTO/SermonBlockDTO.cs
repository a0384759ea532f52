/*
 * One sermon block with its text and linked verse ids, both starting non-null.
 */
using System.Collections.Generic;

namespace BradeNex.DTO
{
	internal class SermonBlockDTO
	{
		public long BlockId
		{
			get;
			set;
		}
		public int BlockNum
		{
			get;
			set;
		}
		public int Revision
		{
			get;
			set;
		}
		public string Text
		{
			get;
			set;
		} = string.Empty;
		public List<int> VerseIds
		{
			get;
			set;
		} = new List<int>();

	}
}
