/*
 * Static gateway to the online grids web service: each request method builds a request to ApiHost,
 * signs it through ApiHeader, sends it on one shared HttpClient and reads the reply through
 * ApiUtility.GetResponseContent. Each is wrapped in DoErrorHandling, so callers see failures as a
 * Grid3Exception with an error code instead of HTTP or XML exceptions.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Synchronisation;

public class OnlineGridsConnector
{
	protected static readonly HttpClient OnlineGridsHttpClient;

	public static bool IsStaging { get; set; }

	/// <summary>Where the service is reached instead of its own host (e.g. a service on this machine); set by SYREVAN_ONLINE_GRIDS_HOST.</summary>
	public static string ApiHostOverride { get; set; } = Environment.GetEnvironmentVariable("SYREVAN_ONLINE_GRIDS_HOST");

	/// <summary>
	/// The override wins over IsStaging; with neither set, requests go to the production host.
	/// </summary>
	protected static string ApiHost => ApiHostOverride ?? (IsStaging ? "https://api-grids-staging.example" : "https://api-grids.example");

	static OnlineGridsConnector()
	{
		// No client-side timeout, so a request ends only on a response, a failure or its
		// cancellation token; the buffer cap is raised to the largest int so large replies are
		// accepted.
		OnlineGridsHttpClient = new()
		{
			Timeout = Timeout.InfiniteTimeSpan,
			MaxResponseContentBufferSize = int.MaxValue,
		};
	}

    /// <summary>
    /// Falls back to the current culture's language when the CultureInfo constructor throws for the
    /// given locale.
    /// </summary>
    protected static string GetTwoLetterISOLanguageName(string? locale)
    {
        try
        {
            return new CultureInfo(locale).TwoLetterISOLanguageName;
        }
        catch (Exception exception)
        {
			// It should not be possible, but just in case...
            Logger.Instance.Error(exception.ToString());
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
    }

	public static string GetTermsUri(string? locale) => $"{ApiHost}/pull/terms/{locale}";
	public static string GetEulaUri(string? locale) => $"{ApiHost}/pull/eulas/{locale}/Grid";
	public static string GetPrivacyPolicyUri(string? locale) => $"{ApiHost}/pull/privacy/{locale}";


	public static Task<OnlineGridsMember> CreateMemberAsync(OnlineGridsDevice device, string username, string password, string? displayName, string locale, string? apiLocale, byte[]? photo, bool marketingUpdates, CancellationToken cancellationToken)
		=> DoErrorHandling(async () =>
		{
			ApiHeader header = new(device, username, password, null);


			OnlineGridsMember member = new()
			{
				Username = username,
				Password = password,
				DisplayName = displayName,
				Locale = locale,
				ApiLocale = apiLocale,
				Photo= photo,
				MarketingUpdates = marketingUpdates
			};

			string uri = $"{ApiHost}/member";
			StringContent content = new(member.ToXml());
			// Parsing is requested, so either the root element comes back or the call throws;
			// FromXml then reads the member the service returns.
			XElement response = await ApiUtility.GetResponseContent(await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content, header), true);
			return OnlineGridsMember.FromXml(response);
		});

	public static Task DeleteMemberAsync(OnlineGridsDevice device, string username, string password, CancellationToken cancellationToken = default)
		=> DoErrorHandling(async () =>
		{
			ApiHeader header = new(device, username, password, null);

			string uri = $"{ApiHost}/member";
			using (HttpRequestMessage request = new(HttpMethod.Delete, uri))
			{
				header.AddRequestHeaders(request);
				// A non-success status throws HttpRequestException here, which DoErrorHandling
				// reports as a network error rather than a service error.
				return (await OnlineGridsHttpClient.SendAsync(request, cancellationToken)).EnsureSuccessStatusCode();
			}
		});

	public static Task ResetPasswordAsync(OnlineGridsDevice device, string email, CancellationToken cancellationToken = default)
		=> DoErrorHandling(async () =>
		{
			ApiHeader header = new(device, null, null, null);

			OnlineGridsPasswordReset passwordReset = new()
			{
				Email = email
			};

			StringContent content = new(passwordReset.ToXml());

			string uri = $"{ApiHost}/member/passwordresets";
			// With parseXml false a successful reply is not parsed and yields null; an error reply
			// is still parsed into an exception.
			return await ApiUtility.GetResponseContent(await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content, header), false);
		});

	public static Task<string> GetTermsAsync(string locale)
		=> DoErrorHandling(async () => 
		{ 
			return await OnlineGridsHttpClient.GetStringAsync(GetTermsUri(locale)); 
		});

	public static Task SendFeedback(OnlineGridsDevice device, string username, OnlineGridsFeedbackInfo feedback)
		=> DoErrorHandling(async () => 
		{
			ApiHeader header = new(device, username, null, null);

			string uri = $"{ApiHost}/pull/feedback";

			using (HttpRequestMessage request = new(HttpMethod.Post, uri))
			{
				header.AddRequestHeaders(request);
				request.Content = new StringContent(feedback.ToXml(), Encoding.UTF8, "text/xml");
				// This request takes no cancellation token and, with the infinite client timeout,
				// waits until the server answers or the connection fails.
				HttpResponseMessage response = await OnlineGridsHttpClient.SendAsync(request);
				if (!response.IsSuccessStatusCode)
				{
					// On a failure status GetResponseContent always throws, so the status code is
					// returned only on success.
					await ApiUtility.GetResponseContent(response, true);
				}

				return response.StatusCode;
			}
		});

	#region protected

	private static async Task<HttpResponseMessage> SendXmlContentAsync(HttpMethod method, CancellationToken cancellationToken,string requestUri, HttpContent content, ApiHeader header)
	{
		EnsureContentTypeXmlHeader(content);

		using (HttpRequestMessage request = new(method, requestUri))
		{
			request.Content = content;
			header.AddRequestHeaders(request);
			return await OnlineGridsHttpClient.SendAsync(request, cancellationToken);
		}
	}

	/// <summary>
	/// StringContent made without a media type carries text/plain; that header is replaced with
	/// text/xml, while content lacking a Content-Type is left as it is.
	/// </summary>
	protected static void EnsureContentTypeXmlHeader(HttpContent content)
	{
		if (!content.Headers.Contains("Content-Type"))
		{
			return;
		}
		content.Headers.Remove("Content-Type");
		content.Headers.Add("Content-Type", "text/xml");
	}

	protected static async Task<T> DoErrorHandling<T>(Func<Task<T>> callback, bool onlyLogErrors = false, [CallerMemberName] string? callerMemberName = null)
	{
		try
		{
			// The registered IErrorHandling service runs the callback first; whatever escapes is
			// mapped below, and a Grid3Exception passes through unchanged so its code is kept.
			return await ServiceContainer.GlobalInstance.GetService<IErrorHandling>().DoErrorHandling(callback, onlyLogErrors, callerMemberName);
		}
		catch (Grid3Exception)
		{
			throw;
		}
		catch (ApiException e)
		{
			throw new Grid3Exception(e, Grid3ErrorCode.OnlineGridsKnownError, e.Message);
		}
		catch (TaskCanceledException e)
		{
			// A cancellation with no inner exception whose token was not cancelled is treated as a
			// lost connection; any other cancellation becomes an unknown service error.
			if (e.InnerException == null && e.CancellationToken.IsCancellationRequested != true)
			{
				throw new Grid3Exception(e, Grid3ErrorCode.NetworkError);
			}
			throw new Grid3Exception(e, Grid3ErrorCode.OnlineGridsUnknownError, e.Message);
		}
		catch (HttpRequestException e)
		{
			throw new Grid3Exception(e, Grid3ErrorCode.NetworkError, e.Message);
		}
		catch (Exception e)
		{
			throw new Grid3Exception(e, Grid3ErrorCode.OnlineGridsUnknownError, e.Message);
		}
	}

	#endregion
}
