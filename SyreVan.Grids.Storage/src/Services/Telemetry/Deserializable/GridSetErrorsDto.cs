/*
 * Accumulates grid set error telemetry. Each Add method increments its category counter in
 * ErrorCounts and tallies the shortened stack trace in that category's own dictionary, so
 * identical traces collapse into one key with a count. AddDropboxError also records a retry count,
 * and AverageDropboxRetryCount reports their rounded mean.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class GridSetErrorsDto
    {
        /// <summary>
        /// Keyed by DropboxError, GridSetLoadError or GridSetException; each value is the number of
        /// errors recorded in that category.
        /// </summary>
        public ConcurrentDictionary<string, int> ErrorCounts { get; } = new ConcurrentDictionary<string, int>();
        private readonly List<int> _retryCount = new List<int>();
        public ConcurrentDictionary<string, int> DropboxStackTrace { get; } = new ConcurrentDictionary<string, int>();
        public ConcurrentDictionary<string, int> GridSetLoadTrace { get; } = new ConcurrentDictionary<string, int>();
        public ConcurrentDictionary<string, int> GridSetExceptionTrace { get; } = new ConcurrentDictionary<string, int>();

        private const int DecimalPlaceRounding = 3;
        private const string SearchString = "SyreVan";

        /// <summary>
        /// Returns 0 when nothing is recorded, because Average throws on an empty sequence; for
        /// example, retries 1, 2 and 2 give 1.667.
        /// </summary>
        public double AverageDropboxRetryCount
            => _retryCount.Count == 0 ? 0 : Math.Round(_retryCount.Average(), DecimalPlaceRounding);

        public void AddDropboxError(Exception exception, int retryCount)
        {
            var shortenedStackTrace = ShortenStackTrace(exception.ToString());
            
            // AddOrUpdate inserts 1 for a new key and otherwise adds one to the current value.
            ErrorCounts.AddOrUpdate("DropboxError", 
                                    1,
                                    (k, v) => v + 1);

            DropboxStackTrace.AddOrUpdate(shortenedStackTrace,
                                          1,
                                          (k, v) => v + 1);
            
            _retryCount.Add(retryCount);
        }

        public void AddGridSetLoadError(Exception exception)
        {
            var shortenedStackTrace = ShortenStackTrace(exception.ToString());
            
            ErrorCounts.AddOrUpdate("GridSetLoadError",
                                    1,
                                    (k, v) => v + 1); 
            
            GridSetLoadTrace.AddOrUpdate(shortenedStackTrace, 1, (k, v) => v + 1);
        }

        public void AddGridSetException(Exception exception)
        {
            var shortenedStackTrace = ShortenStackTrace(exception.ToString());
            
            ErrorCounts.AddOrUpdate("GridSetException",
                                    1,
                                    (k, v) => v + 1); 
            
            GridSetExceptionTrace.AddOrUpdate(shortenedStackTrace, 1, (k, v) => v + 1);
        }
        
        // Keep the lines of the stack trace up to and including the first one that contains the search string
        private static string ShortenStackTrace(string fullStackTrace)
        {
            // A trace without the search string is kept whole, so it still groups by its full
            // text.
            if (!fullStackTrace.Contains(SearchString))
                return fullStackTrace;
            
            var lines = fullStackTrace.Split(new[]{ Environment.NewLine }, StringSplitOptions.None);
            
            int i = 0;
            bool startSearch = false;
            string result = string.Empty;
            // Every kept line gets a trailing newline, including the matching one, so the result
            // always ends with Environment.NewLine.
            while (i < lines.Length && !startSearch)
            {
                result += lines[i]+ Environment.NewLine;
                
                startSearch = lines[i].Contains(SearchString);
                i++;
            }

            return result;
        }
    }
}
