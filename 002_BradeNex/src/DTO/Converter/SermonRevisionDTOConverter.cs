/*
 * Offers two mappings from one revision DTO: one to the SermonRevisionEntity for storage and one
 * to the SermonRevision model, both copying sermon id and revision.
 */
using System;
using BradeNex.Model;
using BradeNex.Model.Entity;

namespace BradeNex.DTO.Converter
{
    internal class SermonRevisionDTOConverter
    {

        public static SermonRevisionEntity ToSermonRevisionEntity(SermonRevisionDTO dto)
        {
            return new SermonRevisionEntity
            {
                SermonId = dto.SermonId,
                Revision = dto.Revision,
            };
        }

        public static SermonRevision ToSermonRevision(SermonRevisionDTO dto)
        {
            return new SermonRevision
            {
                SermonId = dto.SermonId,
                Revision = dto.Revision,
            };
        }
    }
}
