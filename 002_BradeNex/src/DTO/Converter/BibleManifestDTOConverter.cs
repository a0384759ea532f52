/*
 * Builds a BibleVersionEntity from a manifest entry, where the manifest's BuildDate becomes the
 * entity's UpdatedOn.
 */
using System;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class BibleManifestDTOConverter
    {
        public static BibleVersionEntity ToBibleVersionEntity(BibleManifestDTO dto)
        {
            return new BibleVersionEntity
            {
                LanguageCode = dto.LanguageCode,
                Version = dto.Version,
                Name = dto.Name,
                UpdatedOn= dto.BuildDate,
            };
        }
    }
}
