/*
 * Builds a MessageEntity from a manifest's message entry, with the manifest's BuildDate stored as
 * UpdatedOn.
 */
using System;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class MessageManifestDTOConverter
    {
        public static MessageEntity ToMessageEntity(MessageManifestDTO dto)
        {
            return new MessageEntity
            {
                LanguageCode = dto.LanguageCode,
                Name = dto.Name,
                UpdatedOn = dto.BuildDate,
            };
        }
    }
}
