/*
 * Builds a BibleVersionEntity from a version DTO; the fields match the manifest converter, but the
 * date is taken from UpdatedOn.
 */
using System;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class BibleVersionDTOConverter
    {

        public static BibleVersionEntity ToBibleVersionEntity(BibleVersionDTO dto)
        {
            return new BibleVersionEntity
            {
                LanguageCode = dto.LanguageCode,
                Version = dto.Version,
                Name = dto.Name,
                UpdatedOn= dto.UpdatedOn,
            };
        }
    }
}
