using System;

namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// Raised when the CAD host's settings or configuration cannot be used.
    /// </summary>
    public class AccuMarkException : Exception
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public AccuMarkException(string message)
            : base(message)
        {
        }
    }
}
