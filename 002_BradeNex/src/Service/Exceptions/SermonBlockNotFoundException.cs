/*
 * Sealed exception for a missing sermon block, carrying only a message and an optional cause.
 */
using System;

namespace BradeNex.Service.Exceptions
{

    /// <summary>
    /// Being sealed, it has no subtypes, so a catch for it matches only this exact type.
    /// </summary>
    public sealed class SermonBlockNotFoundException : Exception
    {
        public SermonBlockNotFoundException()
            : base()
        {
        }

        public SermonBlockNotFoundException(string message)
            : base(message)
        {
        }

        public SermonBlockNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
