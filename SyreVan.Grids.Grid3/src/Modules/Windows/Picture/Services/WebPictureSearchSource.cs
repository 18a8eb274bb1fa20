/*
 * Runs an image search against a web search service and turns each returned entry into a web
 * picture result. The request asks for medium-size images and uses strict safe search when symbols
 * are censored, moderate otherwise. The JSON response is deserialized into the BingJsonImage
 * classes. Thumbnails and full images are downloaded later by the results themselves.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.Services
{
    class WebPictureSearchSource : IPictureSearchSource
    {
        /// <summary>Where the picture search service is reached instead of its own host (e.g. a service on this machine); set by SYREVAN_PICTURE_SEARCH_HOST.</summary>
        private static string ServiceAddress => Environment.GetEnvironmentVariable("SYREVAN_PICTURE_SEARCH_HOST") ?? "https://api.bing.microsoft.com";

        public string Name
        {
            get { return null; }
        }

        public IEnumerable<PictureSearchResult> Search(
            string searchTerm,
            PredictiveSearch predictiveSearch = PredictiveSearch.None,
            Func<PictureSearchResult, bool> processResult = null)
        {
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", "YOUR_BING_SEARCH_API_KEY");
            // The term is URL-escaped, so "red car" is sent as red%20car and characters such as &
            // cannot split the query.
            var searchUrl = $"{ServiceAddress}/v7.0/images/search?q={Uri.EscapeDataString(searchTerm)}&size=Medium&safeSearch={(SymbolResolver.CensorSymbols ? "Strict" : "Moderate")}";
            var response = httpClient.GetStringAsync(searchUrl).Result;

            var bingImage = JsonConvert.DeserializeObject<BingJsonImage>(response);
            var pictureResults = new List<PictureSearchResult>();
            foreach (var result in bingImage.value)
            {
                var pictureResult = new WebPictureSearchResult(result, this);
                pictureResults.Add(pictureResult);
                // The callback runs for every entry and its return value is not checked, so the
                // loop always covers the whole response.
                processResult?.Invoke(pictureResult);

            }
            return pictureResults;
        }

        public IEnumerable<PictureSearchResult> SearchExact(string searchTerm, bool censorable)
        {
            throw new NotSupportedException();
        }

        public PictureSearchSourceType SourceType => PictureSearchSourceType.Image;

        public IEnumerable<string> GetCategories()
        {
            throw new NotSupportedException();
        }
    }
}
