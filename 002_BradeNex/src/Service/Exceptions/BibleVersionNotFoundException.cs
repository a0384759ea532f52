/*
 * Sealed exception signalling a missing Bible version; it adds no fields beyond System.Exception.
 */
using System;

namespace BradeNex.Service.Exceptions
{

    public sealed class BibleVersionNotFoundException : Exception
    {
        public BibleVersionNotFoundException()
            : base()
        {
        }

        public BibleVersionNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps a lower-level failure, which is then exposed as InnerException.
        /// </summary>
        public BibleVersionNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
