/*
 * TrackerException raised when the operator role is taken; the message and the inner exception are
 * both optional.
 */
using System;

namespace SyvaTro.Api.Devices
{
    public class OperatorRoleTakenException : TrackerException
    {
        public OperatorRoleTakenException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
