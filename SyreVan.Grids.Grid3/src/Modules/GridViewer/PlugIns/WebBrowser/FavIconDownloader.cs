/*
 * Finds a page's favicon address and downloads its bytes. The address comes either from the live
 * browser, through a script, or from a separate AngleSharp load of the site. CleanFavIconUrl turns
 * relative or scheme-relative hrefs into absolute URLs before the download. Most failures return
 * null instead of throwing.
 */
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Io;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  static class FavIconDownloader
  {
    private const string IconSelector = "link[rel*='icon']";
    private const string DefaultFavIcon = "/favicon.ico";

    public static async Task<byte[]> DownloadFavIconAsync(IWebBrowserControl browser, CancellationToken cancellationToken)
    {
      string favIconUrl = await GetFavIconUrlAsync(browser);
      return await DownloadFavIconAsync(favIconUrl, cancellationToken);
    }

    /// <summary>
    /// Cancellation, a timeout, a non-success status or any other exception gives null. A new
    /// HttpClient is created for each call and disposed afterwards.
    /// </summary>
    public static async Task<byte[]> DownloadFavIconAsync(string favIconUrl, CancellationToken cancellationToken)
    {
      // Pre-cancelled or bad URL
      if (cancellationToken.IsCancellationRequested || string.IsNullOrWhiteSpace(favIconUrl))
			{
        return null;
      }

			using (var httpClient = new HttpClient())
			{
				const int tenSeconds = 10_000;
				httpClient.Timeout = TimeSpan.FromMilliseconds(tenSeconds);

				try
				{
					using (var response = await httpClient.GetAsync(favIconUrl, cancellationToken))
					{
						response.EnsureSuccessStatusCode();
						return await response.Content.ReadAsByteArrayAsync();
					}
				}
				catch
				{
					return null;
				}
			}
    }

		public static string GetFavIconUrl(string websiteUrl)
		{
			if (!websiteUrl.StartsWith("http"))
			{
				websiteUrl = "http://" + websiteUrl;
			}

			var configuration = Configuration.Default.WithDefaultLoader().WithDefaultCookies();
			var context = BrowsingContext.New(configuration);

			IDocument document;
			Uri documentUri;

			try
			{
				// Sends browser-like request headers while loading the page.
				var request = new DocumentRequest(Url.Create(websiteUrl))
				{
					Headers =
					{
						{ HeaderNames.UserAgent, "Mozilla/5.0 (Windows 6.1; rv:27.0) Gecko/20100101 Firefox/27.0" },
						{ HeaderNames.Accept, "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8" },
						{ HeaderNames.AcceptLanguage, "*" }
					}
				};

				// This blocks until the load finishes; any load error returns null.
				document = context.OpenAsync(request, CancellationToken.None).Result;
				documentUri = new Uri(document.DocumentUri);
			}
			catch
			{
				return null;
			}

			try
			{
				var iconLink = document.QuerySelector(IconSelector);

				// If favicon.ico does't exist we'll try to load it and assume it
				// exists.
				string favIconUrl = iconLink != null ? iconLink.GetAttribute("href") : DefaultFavIcon;

				return CleanFavIconUrl(favIconUrl, documentUri);
			}
			catch
			{
				return null;
			}
			finally
			{
				// The document is disposed on both the success path and the error path.
				document.Dispose();
			}
		}

		private static async Task<string> GetFavIconUrlAsync(IWebBrowserControl browser)
		{
			try
			{
				// There is no page to query when the URL is missing or uses an about scheme, such
				// as about:blank.
				if (browser.Url == null || browser.Url.Scheme.StartsWith("about"))
				{
					return null;
				}

				const string iconSearch =
					@"(function() {
                        let iconLink = document.querySelector(""link[rel*='icon']"");
                        // If the querySelector fails we get null
                        if (iconLink == null)
                            return '/favicon.ico'

                        let hrefAttribute = iconLink.getAttribute('href');
                        // If the attribute doesn't exist we get null
                        if (hrefAttribute == null)
                            return '/favicon.ico'

                        return hrefAttribute;
                    })();";

				string favIconUrl = await browser.EvaluateJavaScriptAsync<string>(iconSearch);

				return CleanFavIconUrl(favIconUrl, browser.Url);
			}
			catch (InvalidCastException)
			{
				return null;
			}
			catch (JavaScriptExecutionException)
			{
				return null;
			}
		}

		private static string CleanFavIconUrl(string href, Uri documentUri)
		{
			if (href.StartsWith("//"))
			{
				return documentUri.Scheme + ":" + href;
			}

			if (href.StartsWith("http"))
			{
				return href;
			}

			return Uri.TryCreate(documentUri, href, out Uri iconUri) ? iconUri.AbsoluteUri : null;
		}
	}
}
