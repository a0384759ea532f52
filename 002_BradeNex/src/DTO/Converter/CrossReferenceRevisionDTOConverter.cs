/*
 * Builds a revision entity for cross-references from its DTO, producing a new entity for each call
 * with nothing else carried over or kept.
 */
using System;
using BradeNex.Model.Entity;
using BradeNex.Model;

namespace BradeNex.DTO.Converter
{
    internal class CrossReferenceRevisionDTOConverter
    {
        /// <summary>
        /// Only revision and URL are copied.
        /// </summary>
        public static CrossReferenceRevisionEntity ToCrossReferenceRevisionEntity(CrossReferenceRevisionDTO dto)
        {
            return new CrossReferenceRevisionEntity
            {
                Revision = dto.Revision,
                URL = dto.URL,
            };
        }

    }
}
