/*
 * Turns an exception from an API call into one "failed!" message, either appended as a line to a
 * StringBuilder mini log or written as an error through ILogger. Both overloads test the same
 * cases in the same order: a request exception carrying a status code, an API timeout, a Polly
 * TimeoutRejectedException, an AggregateException holding one directly, and finally any other
 * exception. For that last case a message is written only when the caller supplies
 * unknownExceptionStatusMessage, so with a null message an unrecognised exception leaves no trace.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Polly.Timeout;
using SyvaTro.Api.Range.Abstractions.Extensions;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class ApiExceptionLoggingHandler
    {
        /// <summary>
        /// Only text reaches the mini log, never the exception or its stack trace; prefix names the
        /// operation and starts every line.
        /// </summary>
        public static void HandleApiExceptions(string prefix, StringBuilder miniLog, Exception e,
            string unknownExceptionStatusMessage = null)
        {
            switch (e)
            {
                case ApiRequestException apire:
                    // The status code is printed twice, first in its own text form and then cast
                    // to int, so an enum value shows both its name and its number, such as
                    // Name(404).
                    miniLog.AppendLine($"{prefix} failed! Got StatusCode: {apire.StatusCode}({(int)apire.StatusCode})");
                    break;
                case ApiTimeoutException _:
                    miniLog.AppendLine($"{prefix} failed! Request timed out :(");
                    break;
                case TimeoutRejectedException _:
                    miniLog.AppendLine($"{prefix} failed! Request timed out after retries...");
                    break;
                // Only the direct InnerExceptions are searched, so a TimeoutRejectedException
                // nested inside another wrapper is not found and the exception falls through to
                // the default case.
                case AggregateException ae when ae.InnerExceptions != null && ae.InnerExceptions.Any(ie => ie is TimeoutRejectedException):
                    miniLog.AppendLine($"{prefix} failed! Request timed out after retries...");
                    break;
                default:
                {
                    // With no caller message nothing is appended, and the mini log shows no
                    // failure for this call.
                    if (unknownExceptionStatusMessage != null)
                    {
                        miniLog.AppendLine($"{prefix} failed! {unknownExceptionStatusMessage}");
                    }
                    break;
                }
            }
        }
        
        /// <summary>
        /// Same cases as the StringBuilder overload, but the exception is passed to LogError and
        /// the values fill named template placeholders rather than being interpolated, so a
        /// structured logger can keep Prefix and StatusCode as separate fields.
        /// </summary>
        public static void HandleApiExceptions(string prefix, ILogger logger, Exception e,
            string unknownExceptionStatusMessage = null)
        {
            switch (e)
            {
                case ApiRequestException apire:
                {
                    // The code is logged as two properties: StatusCode in its own form and
                    // StatusCodeInt as its integer value.
                    logger.LogError(e, "{Prefix} failed! Got StatusCode: {StatusCode}({StatusCodeInt})", prefix, apire.StatusCode, (int)apire.StatusCode);
                    break;
                }
                case ApiTimeoutException _:
                    logger.LogError(e, "{Prefix} failed! Request timed out :(", prefix);
                    break;
                case TimeoutRejectedException _:
                    logger.LogError(e, "{Prefix} failed! Request timed out after retries...", prefix);
                    break;
                case AggregateException ae when ae.InnerExceptions != null && ae.InnerExceptions.Any(ie => ie is TimeoutRejectedException):
                    logger.LogError(e, "{Prefix} failed! Request timed out after retries...", prefix);
                    break;
                default:
                {
                    if (unknownExceptionStatusMessage != null)
                    {
                        logger.LogError(e, "{Prefix} failed! {StatusMessage}", prefix, unknownExceptionStatusMessage);
                    }
                    break;
                }
            }
        }
    }
}
