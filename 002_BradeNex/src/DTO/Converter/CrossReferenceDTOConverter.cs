/*
 * Maps a cross-reference DTO to its entity, renaming BlockNum to BlockNumber and guaranteeing the
 * entity a non-null verse id list.
 */
using System;
using System.Collections.Generic;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class CrossReferenceDTOConverter
    {
        public static CrossReferenceEntity ToCrossReferenceEntity(CrossReferenceDTO dto)
        {
            return new CrossReferenceEntity
            {
                SermonId = dto.SermonId,
                BlockId = dto.BlockId,
                BlockNumber = dto.BlockNum,
                VerseIds = dto.VerseIds == null ? new List<int>() : dto.VerseIds,
            };
        }

    }
}
