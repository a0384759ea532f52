/*
 * Sealed exception for a sermon that was not found; it holds no state of its own.
 */
using System;

namespace BradeNex.Service.Exceptions
{

    public sealed class SermonNotFoundException : Exception
    {
        public SermonNotFoundException()
            : base()
        {
        }

        /// <summary>
        /// The base class keeps this text and returns it from Message.
        /// </summary>
        public SermonNotFoundException(string message)
            : base(message)
        {
        }

        public SermonNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
