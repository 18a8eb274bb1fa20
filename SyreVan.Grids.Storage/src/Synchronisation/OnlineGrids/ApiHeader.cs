/*
 * Takes a device's OS and app details and the user's credentials once at construction, then adds
 * them as custom X- headers to each outgoing HTTP request. The password is kept both as given and
 * encoded, but only the encoded form is sent.
 */
using System.Xml.Linq;
using System.Text;

using System.Net.Http;
using System;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
	public class ApiHeader
	{
		private readonly OnlineGridsDevice _device;
		private readonly string _osName;
		private readonly string _osVersion;
		private readonly string _appName;
		private readonly string _appVersion;

		public OnlineGridsDevice Device { get { return _device; } }
		public string Username { get; }
		public string Password { get; }
		public string EncodedPassword { get; }
		public string RemoteEditeeUsername { get; }

		public ApiHeader()
		{
		}

		public ApiHeader(OnlineGridsDevice device, string username, string password, string? remoteEditeeUsername)
		{
			_device = device;
			Username = username;
			Password = password;
			EncodedPassword = EncodePassword(password);
			RemoteEditeeUsername = remoteEditeeUsername;

			// The device values are copied into fields here. If the device object's properties are
			// later given new values, the headers this instance adds do not change.
			_osName = device.OsName;
			_osVersion = device.OsVersion;
			_appName = device.AppName;
			_appVersion = device.AppVersion;
		}

		/// <summary>
		/// A null password gives an empty string. Otherwise the UTF-8 bytes are Base64-encoded, so
		/// "ab" becomes "YWI=".
		/// </summary>
		private static string EncodePassword(string? password)
		{
			if (password != null)
			{
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
			}

			return "";
		}
		
		/// <summary>
		/// Call this once per request. HttpHeaders.Add appends, so a second call would give each
		/// header a second value.
		/// </summary>
		public void AddRequestHeaders(HttpRequestMessage request)
		{
			request.Headers.Add("X-Username", Username);
			request.Headers.Add("X-EncodedPassword", EncodedPassword);
			request.Headers.Add("X-RemoteEditeeUsername", RemoteEditeeUsername);

			request.Headers.Add("X-Device-OsName", _osName);
			request.Headers.Add("X-Device-OsVersion", _osVersion);
			request.Headers.Add("X-Device-AppName", _appName);
			request.Headers.Add("X-Device-AppVersion", _appVersion);
		}
	}
}
