/*
 * Maps a language DTO to a LanguageEntity for storage.
 */
using System;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
	internal class LanguageDTOConverter
	{
		public static LanguageEntity ToLanguageEntity(LanguageDTO dto)
		{
			return new LanguageEntity
			{
				Id = dto.Id,
				Code = dto.Code,
				Name = dto.Name,
				RTL = dto.RTL,
				UpdatedOn = dto.UpdatedOn,
				Installed = false,
			};
		}
	}
}
