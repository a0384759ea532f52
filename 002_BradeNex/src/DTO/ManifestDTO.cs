/*
 * Describes a language's manifest; every property starts non-null, so a fresh instance is usable
 * until set.
 */
using System.Collections.Generic;

namespace BradeNex.DTO
{
	internal class ManifestDTO
	{
		public string LanguageCode
		{
			get;
			set;
		} = string.Empty;
		public MessageManifestDTO Message
		{
			get;
			set;
		} = new MessageManifestDTO();
		public List<BibleManifestDTO> Bibles
		{
			get;
			set;
		} = new List<BibleManifestDTO>();

	}
}
