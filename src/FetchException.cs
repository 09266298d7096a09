/*
 * Exception that carries an ErrorID code chosen by the code that throws it.
 */
using System;

namespace Telbetor
{
    class FetchException : Exception
    {
        public ErrorID Error;
        
        public FetchException(ErrorID error)
            : base()
        {
            Error = error;
        }
    }
}
