/*
 * Turns a stored LanguageEntity into the Language model; the entity's Id and UpdatedOn are not
 * carried over, while Installed and LanguageFillColor are.
 */
using System;
using BradeNex.Model;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class LanguageEntityConverter
    {
        public static Language ToLanguage(LanguageEntity entity)
        {
            return new Language()
            {
                Code = entity.Code,
                Name = entity.Name,
                RTL = entity.RTL,
                Installed = entity.Installed,
                LanguageFillColor = entity.LanguageFillColor,
            };
        }
    }
}
