/*
 * Wraps a remote XML-over-HTTP API for one device and one member account: member profile, device
 * registration, licences, remote editors, module and file sync, and grid bundle browsing, download
 * and upload. Each public method builds a URL from ApiHost, sends it through SendAsync,
 * SendXmlContentAsync or a hand-built request, and parses the XML reply with the matching model's
 * FromXml. Every request gets the same authentication headers from _header, and device-scoped URLs
 * use _device.DeviceId; both are fixed at construction, so one instance serves one identity. Most
 * public calls run inside DoErrorHandling, and sized downloads go through GetFile, which also
 * cancels when network connectivity drops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences;
using File = SyreVan.Grids.Storage.Synchronisation.OnlineGrids.File;

namespace SyreVan.Grids.Storage.Synchronisation
{
    /// <summary>
    /// ApiHost, DoErrorHandling, EnsureContentTypeXmlHeader and GetTwoLetterISOLanguageName are not
    /// declared here, so they are inherited from OnlineGridsConnector.
    /// </summary>
    public class OnlineGridsClient : OnlineGridsConnector, IOnlineGridsClient
    {
        /// <summary>
        /// Milliseconds, so 100000 is 100 seconds; SendAsync turns it into a CancelAfter timer,
        /// while SendXmlContentAsync and the hand-built requests do not use it.
        /// </summary>
        const int DefaultRequestTimeout = 100000;
        /// <summary>
        /// Built once in the constructor and applied to every outgoing request through
        /// AddRequestHeaders, so changing credentials means creating a new client.
        /// </summary>
        readonly ApiHeader _header;
        /// <summary>
        /// Supplies the DeviceId embedded in device-scoped URLs and the XML body sent by
        /// RegisterDeviceAsync.
        /// </summary>
        readonly OnlineGridsDevice _device;

        public ApiHeader Header { get { return _header; } }

        public string DeviceId { get { return _device.DeviceId; } }
        
        public OnlineGridsClient(
            OnlineGridsDevice device, string username, string password,
            string remoteEditeeUsername = null /* The remote editee user on whose behalf the current user will masquerade as. */)
        {
            _device = device;
            // When remoteEditeeUsername is given, it travels in the header with the caller's own
            // credentials, so every request from this instance is made on the editee's behalf.
            _header = new ApiHeader(device, username, password, remoteEditeeUsername);
        }

        public Task<OnlineGridsMember> GetMemberAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/member?allowDropboxV2=true";

                // Timeout.Infinite is -1, and CancelAfter(-1) sets no timer, so this call ends
                // only on response or on the caller's token, unlike the 100-second default used
                // elsewhere.
                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, Timeout.Infinite);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsMember.FromXml(doc);
            });
        }

        /// <summary>
        /// Sends the whole profile in one PUT, including the stored credentials and Dropbox tokens,
        /// and returns the member as the server echoes it back; user, its Settings,
        /// Accounts.DropboxSettings and ImageBytes are all dereferenced, so none may be null.
        /// </summary>
        public Task<OnlineGridsMember> UpdateMemberAsync(Grid3.Explorer.UserViewModelBase user, string locale, string apiLocale, CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                var content = new StringContent(new OnlineGridsMember
                {
                    Username = _header.Username,
                    Password = _header.Password,
                    DisplayName = user.Name,
                    DisplayNameTimeStamp = user.Settings.NameTimestamp,
                    Locale = locale,
                    ApiLocale = apiLocale,
                    DropboxToken = user.Accounts.DropboxSettings.Token,
                    DropboxSecret = user.Accounts.DropboxSettings.Secret,
                    DropboxOAuth2Token = user.Accounts.DropboxSettings.OAuth2TokenForSync,
                    DropboxTokenTimeStamp = user.Accounts.DropboxSettings.AuthTokenTimestamp,
                    Photo = user.ImageBytes.ImageData,
                    PhotoTimeStamp = user.Settings.ThumbnailTimestamp
                }.ToXml());

                string uri = ApiHost + "/member";

                var response = await SendXmlContentAsync(HttpMethod.Put, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsMember.FromXml(doc);
            });
        }

        public Task<OnlineGridsDevice> RegisterDeviceAsync(CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                // Posts this client's own device description; the device returned by the server
                // may carry values the local one lacked, and the caller gets that parsed copy.
                var content = new StringContent(_device.ToXml());

                string uri = ApiHost + "/pull/devices";

                var response = await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsDevice.FromXml(doc);
            });
        }

        public Task UnregisterDeviceAsync(string deviceId, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/pull/devices/" + deviceId;

                // parseXml: false hands the response to GetResponseContent without XML parsing,
                // because a delete reply has no document for the caller.
                var response = await SendAsync(HttpMethod.Delete, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                return await ApiUtility.GetResponseContent(response, parseXml: false);
            });
        }

        public Task<OnlineGridsDevice[]> GetDevicesAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/push/devices/";

                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                // The reply holds one Device element per registered device; an empty reply gives
                // an empty array, not null.
                return doc.Elements("Device").Select(OnlineGridsDevice.FromXml).ToArray();
            });
        }

        public Task<OnlineGridsMemberLicence[]> GetLicencesAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/member/licences/";

                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                return doc.Elements("MemberLicence").Select(OnlineGridsMemberLicence.FromXml).ToArray();
            });
        }

        public Task<OnlineGridsMemberLicence[]> CreateLicencesAsync(string computerCode, IEnumerable<OnlineGridsMemberLicence> licences, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                var request = new OnlineGridsMemberLicenceRequest
                {
                    ComputerCode = computerCode,
                    Licences = licences.ToList()
                };
                var content = new StringContent(request.Xml.ToString());

                // deviceId goes in the query string unescaped, so the value from the device is
                // sent exactly as stored.
                string uri = ApiHost + "/member/licences?deviceId=" + _device.DeviceId;

                var response = await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return doc.Elements("MemberLicence").Select(OnlineGridsMemberLicence.FromXml).ToArray();
            });
        }

        public Task<OnlineGridsPurchaseReceipt> GetOnlineGridsPurchaseReceipt(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                // An empty body still goes through SendXmlContentAsync, so the PUT carries the XML
                // content-type header even with nothing in it.
                var content = new StringContent(string.Empty);

                string uri = ApiHost + "/member/licences/lease?deviceId=" + _device.DeviceId;

                var response = await SendXmlContentAsync(HttpMethod.Put, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsPurchaseReceipt.FromXml(doc);
            });
        }

        /// <summary>
        /// Builds ApiHost + "/pull/" + one of three metadata segments + "/" + language + an
        /// optional "/" + product, e.g. TermsOfUse with product "abc" gives
        /// ".../pull/termsmetadata/{lang}/abc".
        /// </summary>
        public Task<LegalTextMetadata> GetLicenceTextMetaDataAsync(LegalTextType legalTextType, string locale, CancellationToken cancellationToken, string product = "")
        {
            return DoErrorHandling(async delegate
            {
                StringBuilder urlBuider = new StringBuilder(ApiHost);
                urlBuider.Append("/pull");

                // The language segment is derived from locale by the inherited
                // GetTwoLetterISOLanguageName, not taken from locale as is.
                string lang = GetTwoLetterISOLanguageName(locale);
                switch (legalTextType)
                {
                    case LegalTextType.PrivacyPolicy:
                        urlBuider.Append("/privacymetadata");
                        break;

                    case LegalTextType.TermsOfUse:
                        urlBuider.Append("/termsmetadata");
                        break;

                    case LegalTextType.Eula:
                        urlBuider.Append("/eulasmetadata");
                        break;

                    default:
                        // Any enum value other than the three handled ones throws here, before any
                        // request is sent.
                        throw new ArgumentOutOfRangeException("legalTextType", legalTextType, null);
                }

                urlBuider.Append($"/{lang}");

                // An empty or null product adds no segment, so the URL ends at the language.
                if (!string.IsNullOrEmpty(product))
                {
                    urlBuider.Append($"/{product}");
                }

                var response = await SendAsync(HttpMethod.Get, cancellationToken, urlBuider.ToString(),
                    HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                return LegalTextMetadata.FromXml(doc);

            });
        }

        public Task<OnlineGridsMemberLicence[]> DeleteLicencesAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                var uri = ApiHost + "/member/licences?deviceId=" + _device.DeviceId;
                // DELETE with an empty XML-typed body; the reply is still parsed as a list of
                // MemberLicence elements.
                var content = new StringContent(string.Empty);

                var response = await SendXmlContentAsync(HttpMethod.Delete, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return doc.Elements("MemberLicence").Select(OnlineGridsMemberLicence.FromXml).ToArray();
            });
        }

        public Task<OnlineGridsDeviceLicences> LeaseLicencesAsync(string[] licenceKeys, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                // Wraps one OnlineGridsDeviceLicence element per key inside a DeviceLicences root;
                // an empty key array still sends an empty DeviceLicences element.
                var content = new StringContent(
                new XElement("DeviceLicences",
                    licenceKeys.Select(k => new OnlineGridsDeviceLicence { LicenceKey = k }.Xml)).ToString());

                string uri = ApiHost + "/devices/" + _device.DeviceId + "/licences/";

                var response = await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsDeviceLicences.FromXml(doc);
            });
        }

        public Task<OnlineGridsDeviceLicences> ReleaseLicencesAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                var content = new StringContent(string.Empty);

                // Same URL as LeaseLicencesAsync; the HTTP method alone, POST versus DELETE, tells
                // the server whether to lease or release.
                string uri = ApiHost + "/devices/" + _device.DeviceId + "/licences/";

                var response = await SendXmlContentAsync(HttpMethod.Delete, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsDeviceLicences.FromXml(doc);
            });
        }

        public Task<OnlineGridsRemoteEditor[]> GetRemoteEditorsAsync(CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/member/remoteeditors/";

                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                // Remote editors arrive as Member elements, each parsed with
                // OnlineGridsRemoteEditor.FromXml.
                return doc.Elements("Member").Select(OnlineGridsRemoteEditor.FromXml).ToArray();
            });
        }

        public Task<OnlineGridsRemoteEditor> CreateRemoteEditorAsync(string email, bool allowNonExistent, CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                var remoteEditorRequest = new OnlineGridsRemoteEditorRequest()
                {
                    Username = email,
                    AllowNonExistent = allowNonExistent
                };
                var content = new StringContent(remoteEditorRequest.Xml.ToString());
                string uri = ApiHost + "/member/remoteeditors/";

                var response = await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsRemoteEditor.FromXml(doc);
            });
        }

        public Task DeleteRemoteEditorAsync(string email, bool emailIsEditee, CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                var remoteEditorRequest = new OnlineGridsRemoteEditorRequest()
                {
                    Username = email,
                    UsernameIsEditee = emailIsEditee
                };
                var content = new StringContent(remoteEditorRequest.Xml.ToString());
                string uri = ApiHost + "/member/remoteeditors/";

                var response = await SendXmlContentAsync(HttpMethod.Delete, cancellationToken, uri, content);
                return await ApiUtility.GetResponseContent(response, parseXml: false);
            });
        }

        public Task<OnlineGridsModule> PushModuleAsync(OnlineGridsModule module, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                // The module's own XML is the body; the server's version of the module, parsed
                // from the reply, is what gets returned.
                var content = new StringContent(module.Xml.ToString());

                string uri = ApiHost + "/push/modules/";

                var response = await SendXmlContentAsync(HttpMethod.Post, cancellationToken, uri, content);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsModule.FromXml(doc);
            });
        }

        public Task PushFileAsync(OnlineGridsModule module, string md5, byte[] data, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                // Raw bytes, not XML, so this request is built by hand instead of through
                // SendXmlContentAsync and gets no XML content type.
                var content = new ByteArrayContent(data);

                // The module key is URL-escaped because it is a path segment, while md5 is
                // appended unescaped.
                string uri = ApiHost + "/push/modules/" + Uri.EscapeDataString(module.Key) + "/files/" + md5;

                using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    request.Content = content;
                    _header.AddRequestHeaders(request);

                    // No CancelAfter timer is set here, so the upload is bounded only by the
                    // caller's token.
                    var response = await OnlineGridsHttpClient.SendAsync(request, cancellationToken);
                    return await ApiUtility.GetResponseContent(response, parseXml: false);
                }
            });
        }

        public Task<byte[]> GetMemberPhotoAsync(OnlineGridsFile file, CancellationToken cancellationToken)
        {
            // The empty progress lambda satisfies GetFile's callback parameter, since member
            // photos report no progress.
            return DoErrorHandling(
                () => GetFile(file.Url, file.Size, p => { }, cancellationToken), true);
        }

        public Task<OnlineGridsGridBundleCategory[]> GetGridBundleCategoriesAsync(string languageCode, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/gridbundlecategories";

                // A null languageCode becomes an empty value, so the parameter is always present
                // in the query.
                uri += "?languageCode=" + (languageCode ?? string.Empty);
                // Concatenating a bool gives its ToString form, so the query reads
                // "includeSubCategories=True" with a capital T.
                uri += "&includeSubCategories=" + true;

                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                OnlineGridsGridBundleCategory[] categories = doc.Elements("Category")
                    .Select(OnlineGridsGridBundleCategory.FromXml)
                    .ToArray();

                // Numbers categories from 1 in the order the server returned them, e.g. three
                // categories get 1, 2 and 3, so that order survives later sorting.
                for (int i = 0; i < categories.Length; i++)
                {
                    categories[i].AddGridSetOrder = i + 1;
                }

                return categories;

            }, true);
        }

        public Task<byte[]> GetGridBundleCategoryLogoAsync(OnlineGridsGridBundleCategory category, CancellationToken cancellationToken)
        {
            return DoErrorHandling(
                () => GetFile(category.Logo.Url, category.Logo.Size, p => { }, cancellationToken), true);
        }

        public Task<byte[]> GetGridBundleCategoryWhiteLogoAsync(OnlineGridsGridBundleCategory category, CancellationToken cancellationToken)
        {
            return DoErrorHandling(
                () => GetFile(category.WhiteLogo.Url,category.WhiteLogo.Size,p => { }, cancellationToken), true);
        }

        public Task<OnlineGridsGridBundle[]> GetGridBundlesAsync(
            string categorySlug, string searchTerms, string language, string categoryLanguage,
            string memberEmailOrSlug, string searchKey, string alternativeVersionGroup = null, CancellationToken cancellationToken = default)
        {
            return DoErrorHandling(async delegate
            {
                // Category lookup for categoryLanguage goes through OnlineGridsCategoryCache,
                // passing this client so the cache can use it; the result is used below to give
                // each bundle its category order.
                var allCategories = OnlineGridsCategoryCache.GetCategories(this, categoryLanguage, cancellationToken);

                string uri = ApiHost + "/gridbundles";

                // categorySlug is appended unescaped and always present (empty if null), while the
                // later parameters go through BuildSafeQuery and are escaped and dropped when
                // empty.
                uri += "?searchCategory=" + (categorySlug ?? string.Empty);
                uri += BuildSafeQuery("&searchTerms=", searchTerms);
                uri += BuildSafeQuery("&language=", language);
                uri += BuildSafeQuery("&memberEmailOrSlug=", memberEmailOrSlug);
                // A null, empty or whitespace searchKey is sent as the literal "None", so
                // searchKey is the only optional parameter always present.
                uri += BuildSafeQuery("&searchKey=", string.IsNullOrWhiteSpace(searchKey) ? "None" : searchKey);
                uri += BuildSafeQuery("&alternativeVersionGroup=", alternativeVersionGroup);
                
                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                OnlineGridsGridBundle[] bundles = doc.Elements("GridBundle")
                    .Select(OnlineGridsGridBundle.FromXml)
                    .ToArray();

                foreach (var gridBundle in bundles)
                {
                    // Each bundle looks up its categories in the full list so it can take their
                    // order values.
                    gridBundle.AssignCategoryOrder(allCategories);
                }

                return bundles;

            }, true);
        }

        public Task<byte[]> GetGridBundleAsync(OnlineGridsGridBundle gridBundle, Action<long> progressCallback, CancellationToken cancellationToken = default)
        {
            // The only download that passes a real progress callback, which GetFile calls once per
            // read with that read's byte count.
            return DoErrorHandling(
                () => GetFile(gridBundle.File.Url, gridBundle.File.Size, progressCallback, cancellationToken), true);
        }

        public Task<byte[]> GetGridBundleThumbnailAsync(OnlineGridsFile thumbnail, CancellationToken cancellationToken)
        {
            return DoErrorHandling(
                () => GetFile(thumbnail.Url, thumbnail.Size, p => { }, cancellationToken), true);
        }

        /// <summary>
        /// Sends one multipart form: an XML part named "data" describing the bundle, and the file
        /// part streamed from data with progress reports; a null gridBundle means create (POST),
        /// otherwise update (PUT).
        /// </summary>
        public Task<OnlineGridsGridBundle> UploadGridBundleAsync(OnlineGridsGridBundle gridBundle, Grid3.Explorer.GridSetItem fileName, Stream data, string description, List<OnlineGridsGridBundleCategory> categories, CancellationToken cancellationToken, IProgress<int> progress)
        {
            return DoErrorHandling(async delegate
            {
                using (var content = new MultipartFormDataContent())
                {
                    // Create GridBundle Xml
                    var bundleXml = new XElement("GridBundle");
                    // Id and DisplayName are only written when updating, since a new bundle has no
                    // Id yet; description and categories are written in both cases.
                    if (gridBundle != null)
                    {
                        bundleXml.Add(new XElement("Id", gridBundle.Id));
                        bundleXml.Add(new XElement("DisplayName", fileName.DisplayName));
                    }
                    bundleXml.Add(new XElement("Description", description));
                    // Only each category's Slug is sent, one Category element per entry;
                    // categories must not be null, but an empty list gives an empty Categories
                    // element.
                    bundleXml.Add(new XElement("Categories", categories.Select(x => new XElement("Category", x.Slug))));

                    var bundleXmlContent = new StringContent(bundleXml.ToString(), null, "text/xml");
                    content.Add(bundleXmlContent, "data");

                    // ProgressableHttpContent streams data into the request and reports to
                    // progress, and the Content-Disposition header gives the part the grid set's
                    // file name.
                    var dataContent = new ProgressableHttpContent(data, progress);
                    dataContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = fileName.Name
                    };
                    content.Add(dataContent);
                    
                    string uri = ApiHost + "/gridbundles";
                    var method = gridBundle == null ? HttpMethod.Post : HttpMethod.Put;

                    using (var request = new HttpRequestMessage(method, uri))
                    {
                        _header.AddRequestHeaders(request);
                        request.Content = content;
                        // Records an infinite value under the "RequestTimeout" option key; no
                        // CancelAfter timer is set here either, so the caller's token is what can
                        // stop a large upload.
                        request.Options.Set(new HttpRequestOptionsKey<TimeSpan>("RequestTimeout"), Timeout.InfiniteTimeSpan);

                        var response = await OnlineGridsHttpClient.SendAsync(request, cancellationToken);
                        var doc = await ApiUtility.GetResponseContent(response);

                        return OnlineGridsGridBundle.FromXml(doc);
                    }
                }

            }, false);
        }

        public Task<string> DeleteGridBundleAsync(OnlineGridsGridBundle gridBundle, CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                // The bundle's Id alone identifies it, so only gridBundle.Id needs to be valid.
                string uri = ApiHost + "/gridbundles/" + gridBundle.Id.ToString();

                var response = await SendAsync(HttpMethod.Delete, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);

                // The body text is returned as-is, without going through
                // ApiUtility.GetResponseContent as the other calls do.
                return await response.Content.ReadAsStringAsync();
            });
        }

        public Task<OnlineGridsAccountInfo> GetAccountInfoAsync(CancellationToken cancellationToken)
        {
            return DoErrorHandling(async delegate
            {
                string uri = ApiHost + "/push/members";

                var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
                var doc = await ApiUtility.GetResponseContent(response);

                return OnlineGridsAccountInfo.FromXml(doc);
            });
        }

        /// <summary>
        /// Downloads a file of known size into a buffer of exactly length bytes, cancelling on the
        /// caller's token or on loss of connectivity; length 0 returns an empty array with no
        /// request made.
        /// </summary>
        async Task<byte[]> GetFile(string url, long length, Action<long> progressCallback, CancellationToken cancellationToken)
        {
            byte[] data = new byte[length];

            if (length > 0)
            {
                // The connectivity monitor is looked up from the global service container each
                // call rather than held by the client.
                var connectivityMonitor = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<Net.IConnectivityMonitor>();

                using var connectivityLostCTS = new CancellationTokenSource();
                // If already offline, the token is cancelled before the request starts, so the
                // linked token below is already cancelled when the request is sent.
                if (!connectivityMonitor.Connected)
                {
                    Logger.Instance.Info("Disconnected from network prior to downloading file");
                    connectivityLostCTS.Cancel();
                }

                // Runs on every connectivity change but only acts on a disconnect; reconnecting
                // cannot undo a cancellation already made.
                EventHandler onConnectivityChanged = (sender, e) =>
                {
                    if (!connectivityMonitor.Connected)
                    {
                        Logger.Instance.Info("Disconnected from network while downloading file");
                        connectivityLostCTS.Cancel();
                    }
                };

                // Either the caller's token or a connectivity loss cancels the download through
                // this single linked token.
                using var linkedCTS = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, connectivityLostCTS.Token);

                var linkedCancellationToken = linkedCTS.Token;
                connectivityMonitor.ConnectivityChanged += onConnectivityChanged;
                try
                {
                    // ResponseHeadersRead returns once headers arrive, so the body is streamed
                    // below; the 100-second timer inside SendAsync covers only this step, and body
                    // reads use linkedCancellationToken, which has no timer.
                    using var response = await SendAsync(HttpMethod.Get, linkedCancellationToken, url, HttpCompletionOption.ResponseHeadersRead, DefaultRequestTimeout);
                    // A non-success status throws HttpRequestException here, before any bytes are
                    // copied.
                    response.EnsureSuccessStatusCode();

                    using (Stream httpStream = await response.Content.ReadAsStreamAsync())
                    {
                        int offset = 0;
                        int read;

                        do
                        {
                            // Reads at most 131072 bytes per call, e.g. for 300000 bytes: 131072,
                            // 131072, 37856, then 0; once offset reaches the buffer length the
                            // count becomes 0, so the loop also stops when the buffer is full.
                            read = await httpStream.ReadAsync(data, offset, Math.Min(data.Length - offset, 131072), linkedCancellationToken);
                            offset += read;
                            // Called after every read, including the final read of 0 bytes, so
                            // callbacks receive byte increments that sum to the bytes copied.
                            progressCallback(read);
                        }
                        while (read > 0);
                    }
                }
                finally
                {
                    // Must cleanup as OnlineGridsClient instance will persist beyond the download cycle
                    connectivityMonitor.ConnectivityChanged -= onConnectivityChanged;
                }
            }

            return data;
        }

       /// <summary>
       /// Lists the modules for this device; unlike most public calls here, it is not run through
       /// DoErrorHandling, so failures reach the caller directly.
       /// </summary>
       public async Task<OnlineGridsModule[]> GetModulesAsync(CancellationToken cancellationToken)
        {
            var uri = ApiHost + "/pull/devices/" + _device.DeviceId + "/modules";

            var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
            var doc = await ApiUtility.GetResponseContent(response);

            return doc.Elements("Module").Select(OnlineGridsModule.FromXml).ToArray();
        }

        public Task DeleteModuleAsync(CancellationToken cancellationToken, string moduleKey)
        {
            return DoErrorHandling(async delegate
            {
                var content = new StringContent(string.Empty);

                string uri = ApiHost + "/push/modules/" + Uri.EscapeDataString(moduleKey) + "/";
                                
                var response = await SendXmlContentAsync(HttpMethod.Delete, cancellationToken, uri, content);
                return await ApiUtility.GetResponseContent(response, parseXml: false);
            });
        }

        /// <summary>
        /// Applies the shared headers and a timeout: the caller's token is linked to a new source
        /// with a CancelAfter timer, so either ends the request; both the source and the request
        /// are disposed once the response returns.
        /// </summary>
        async Task<HttpResponseMessage> SendAsync(
            HttpMethod method, CancellationToken cancellationToken, string requestUri,
            HttpCompletionOption responseHeadersRead = HttpCompletionOption.ResponseContentRead, int requestTimeoutMilliseconds = DefaultRequestTimeout)
        {
            using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            using (var request = new HttpRequestMessage(method, requestUri))
            {
                _header.AddRequestHeaders(request);
                // Timeout.Infinite passed as requestTimeoutMilliseconds sets no timer; any other
                // value cancels the request after that many milliseconds.
                linkedTokenSource.CancelAfter(requestTimeoutMilliseconds);
                return await OnlineGridsHttpClient.SendAsync(request, responseHeadersRead, linkedTokenSource.Token);
            }
        }

        /// <summary>
        /// For requests with a body: EnsureContentTypeXmlHeader runs on the content before it is
        /// attached, then the request goes out with only the caller's token and no timer.
        /// </summary>
        async Task<HttpResponseMessage> SendXmlContentAsync(HttpMethod method, CancellationToken cancellationToken, string requestUri, HttpContent content)
        {
            EnsureContentTypeXmlHeader(content);

            using (var request = new HttpRequestMessage(method, requestUri))
            {
                request.Content = content;
                _header.AddRequestHeaders(request);
                return await OnlineGridsHttpClient.SendAsync(request, cancellationToken);
            }
        }
        
        public async Task<File[]> GetFileInfosAsync(string moduleKey, string timestamp, CancellationToken cancellationToken)
        {
            // The module key is escaped but timestamp is inserted as given, selecting the file
            // list for that exact module version.
            string uri = ApiHost + "/pull/devices/" + _device.DeviceId + "/modules/" + Uri.EscapeDataString(moduleKey) + "/" + timestamp + "/files";

            var response = await SendAsync(HttpMethod.Get, cancellationToken, uri, HttpCompletionOption.ResponseContentRead, DefaultRequestTimeout);
            var doc = await ApiUtility.GetResponseContent(response);

            return doc.Elements("File").Select(File.FromXml).ToArray();
        }

        public async Task<byte[]> GetGridModuleThumbnailAsync(OnlineGridsModule module, CancellationToken cancellationToken)
        {
            return await DoErrorHandling(async delegate
            {
                // Matches the relative path exactly, with a backslash; SingleOrDefault returns
                // null when nothing matches and throws if more than one entry matches.
                var thumbnailFile = (await GetFileInfosAsync(module.Key, module.TimeStamp, cancellationToken)).SingleOrDefault(f => f.RelativePath == "Settings0\\thumbnail.bmp");
                if (thumbnailFile != null)
                {
                    return await GetFile(thumbnailFile.Url, thumbnailFile.Size, p => { }, cancellationToken);
                }
                else
                {
                    // No thumbnail in the module gives null rather than an empty array, so callers
                    // must check for null.
                    return null;
                }
            }, true);
        }

        /// <summary>
        /// Returns the parameter name followed by the URL-escaped value, e.g. "&amp;searchTerms="
        /// and "big cats" give "&amp;searchTerms=big%20cats"; a null or empty value drops the
        /// parameter entirely.
        /// </summary>
        string BuildSafeQuery(string parameter, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return parameter + Uri.EscapeDataString(value);
            }

            return string.Empty;
        }
    }
}
