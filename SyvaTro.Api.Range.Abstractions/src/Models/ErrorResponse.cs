/*
 * Models an error body as a list of code and description pairs plus a success flag, and wraps that
 * body in an exception.
 */
using System;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class ErrorResponse
    {
        public List<Error> Errors { get; set; }
        public bool Succeeded { get; set; }
    }

    public class Error
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class ErrorResponseException : Exception
    {
        public ErrorResponse Response { get; private set; }

        /// <summary>
        /// Passes an empty message to Exception, so the error details must be read from Response,
        /// not from Message; the inner exception is optional.
        /// </summary>
        public ErrorResponseException(ErrorResponse response, Exception exception = null) : base(string.Empty, exception)
        {
            Response = response;
        }
    }
}
