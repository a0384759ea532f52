/*
 * Sealed exception signalling that cross references were not found; each constructor passes its
 * arguments unchanged to System.Exception.
 */
using System;

namespace BradeNex.Service.Exceptions
{

    public sealed class CrossReferencesNotFoundException : Exception
    {
        /// <summary>
        /// With no message given, the base class supplies default text.
        /// </summary>
        public CrossReferencesNotFoundException()
            : base()
        {
        }

        public CrossReferencesNotFoundException(string message)
            : base(message)
        {
        }

        public CrossReferencesNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
