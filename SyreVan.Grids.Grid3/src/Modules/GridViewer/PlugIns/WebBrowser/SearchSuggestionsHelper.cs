/*
 * Fetches search suggestions for typed text from Google's suggest service, blocking until the XML
 * reply arrives or the token is cancelled. It then deserializes the reply into the nested
 * TopLevel, CompleteSuggestion and Suggestion classes and returns each suggestion's data
 * attribute. Null or empty input, cancellation and any failure inside the try all give an empty
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using JetBrains.Annotations;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public static class SearchSuggestionsHelper
    {

        public static IEnumerable<string> GetSuggestions(string text, string language, CancellationToken cancellationToken)
        {
            if (String.IsNullOrEmpty(text))
            {
                return Enumerable.Empty<string>();
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Only the query text is URL-encoded, and the language value is inserted as
                    // given.
                    string url = "https://suggestqueries.google.com/complete/search?output=toolbar&hl=" + language + "&q=" + WebUtility.UrlEncode(text);

                    var response = client.GetStringAsync(url);
                    // The token only limits this wait, not the HTTP request itself. On
                    // cancellation Wait throws OperationCanceledException, which the catch below
                    // turns into an empty result.
                    response.Wait(cancellationToken);
                    string xml = response.Result;
                    TopLevel suggestionsReponse = SerializationHelper.Deserialize<TopLevel>(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
                    if (suggestionsReponse.Suggestions == null)
                    {
                        return Enumerable.Empty<string>();
                    }
                    // Select is lazy, so the projection runs when the caller enumerates, after the
                    // client has been disposed.
                    return suggestionsReponse.Suggestions.Select(x => x.Suggestion.Data);
                }
            }
            catch
            {
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Mirrors the reply shape: a toplevel root holding repeated CompleteSuggestion elements,
        /// each with a suggestion element whose data attribute holds the text.
        /// </summary>
        [XmlRoot("toplevel")]
        public class TopLevel
        {
            [XmlElement("CompleteSuggestion")]
            public CompleteSuggestion[] Suggestions { get; set; }
        }

        public class CompleteSuggestion
        {
            [XmlElement("suggestion")]
            public Suggestion Suggestion { get; set; }
        }

        public class Suggestion
        {
            [XmlAttribute("data")]
            public string Data { get; set; }
        }
    }
}
