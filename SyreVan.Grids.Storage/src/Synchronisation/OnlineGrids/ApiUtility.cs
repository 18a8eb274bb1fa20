/*
 * Turns an HTTP response from the grids service into its XML root, or into an exception: a body
 * that is not XML, or an error reply without an Error element, throws with the raw text, and an
 * Error element becomes an ApiException.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Net.Http;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
	public static class ApiUtility
	{
		public static async Task<XElement?> GetResponseContent(HttpResponseMessage response, bool parseXml = true)
		{
			string responseBody = await response.Content.ReadAsStringAsync();
			if (string.IsNullOrWhiteSpace(responseBody))
			{
				// An empty body still gives the thrown message some text, such as "404 Not Found".
				responseBody = $"{(int)response.StatusCode} {response.ReasonPhrase}";
			}

			if (!parseXml && response.IsSuccessStatusCode)
			{
				return null;
			}

			XDocument? doc = null;
			try
			{
				doc = XDocument.Parse(responseBody);
				if (response.IsSuccessStatusCode && doc.Root.Name != "Errors")
				{
					return doc.Root;
				}
			}
			catch (Exception)
			{
				throw new Exception(responseBody);
			}

			XElement? error = doc.Root.Element("Error");
			if (error == null)
			{
				throw new Exception(responseBody);
			}

			throw new ApiException(error);
		}
	}
}
