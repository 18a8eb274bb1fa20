/*
 * Stand-in for the Dropbox SDK's error of a failed call (Dropbox.Api, not served here): the error
 * the service answered with.
 */
using System;

namespace Dropbox.Api
{
    public class ApiException<TError> : Exception
    {
        public ApiException(TError errorResponse, string message = null)
            : base(message ?? errorResponse?.ToString())
        {
            ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; }
    }
}
