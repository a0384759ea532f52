using System;
using BradeNex.Model.Entity;
using BradeNex.Model;

namespace BradeNex.DTO.Converter
{
    internal class CrossReferenceRevisionDTOConverter
    {
        /// <summary>
        /// Only revision and URL are copied; the name says cross reference but the result is a
        /// revision entity.
        /// </summary>
        public static CrossReferenceRevisionEntity ToCrossReferenceEntity(CrossReferenceRevisionDTO dto)
        {
            return new CrossReferenceRevisionEntity
            {
                Revision = dto.Revision,
                URL = dto.URL,
            };
        }

    }
}
