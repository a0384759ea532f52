/*
 * Maps a message DTO to a MessageEntity, copying its language code, name and UpdatedOn date.
 */
using System;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
	class MessageDTOConverter
	{
		public static MessageEntity ToMessageEntity(MessageDTO dto)
        {
            return new MessageEntity
            {
                LanguageCode = dto.LanguageCode,
                Name = dto.Name,
                UpdatedOn = dto.UpdatedOn,
            };
        }

	}
}
