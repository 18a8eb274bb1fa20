/*
 * Immutable result types for script execution. JsonResponse carries a success flag with result and
 * message strings, and JavaScriptResponse<T> carries a success flag with a typed result.
 * JavaScriptExecutionException reports script failures with a message and an optional inner
 * exception.
 */
using System;
using Chromium;
using Chromium.Remote;
using Newtonsoft.Json;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public sealed class JsonResponse
    {
        public bool Success { get; }
        /// <summary>
        /// Result holds the raw string, and DummyBrowserFrame returns it empty with Success set to
        /// false.
        /// </summary>
        public string Result { get; }
        public string Message { get; }

        public JsonResponse(bool success, string result, string message)
        {
            Success = success;
            Result = result;
            Message = message;
        }
    }

    public sealed class JavaScriptResponse<T>
    {
        public bool Success { get; }
        public T Result { get; }

        public JavaScriptResponse(bool success, T result)
        {
            Success = success;
            Result = result;
        }
    }

    public sealed class JavaScriptExecutionException : Exception
    {
        public JavaScriptExecutionException(string message) : base(message)
        {
        }

        public JavaScriptExecutionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
