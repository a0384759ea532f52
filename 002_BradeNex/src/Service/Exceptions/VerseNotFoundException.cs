/*
 * Sealed exception reporting a verse that was not found; all three constructors defer to
 * System.Exception.
 */
using System;

namespace BradeNex.Service.Exceptions
{

    public sealed class VerseNotFoundException : Exception
    {
        public VerseNotFoundException()
            : base()
        {
        }

        public VerseNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Passing the caught error here keeps it, with its stack trace, as InnerException.
        /// </summary>
        public VerseNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
