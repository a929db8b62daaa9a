/*
 * Exception that carries only a message and adds nothing to Exception.
 */
using System;

namespace Shared.Exceptions
{
    public class BadRequestException : Exception
    {
        public BadRequestException(string message)
            : base(message)
        {
        }
    }
}
