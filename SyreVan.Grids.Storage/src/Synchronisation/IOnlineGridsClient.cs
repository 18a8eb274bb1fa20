/*
 * Defines the client for the online grids service. It handles device registration, account and
 * member data, and creating, leasing and releasing licences. It also manages remote editors,
 * pushes modules and lists their files, and browses, downloads and uploads grid bundles. Every
 * call returns a Task and takes a CancellationToken, while DeviceId and Header expose the device
 * identity and request header the client carries. Binary content such as thumbnails, logos, photos
 * and bundles comes back as byte arrays, and PushFileAsync sends a byte array paired with an md5
 * string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.Export;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Serialisation;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences;
using SyreVan.IO;
using SyreVan.Services;
using GridSetItem = SyreVan.Grids.Storage.Grid3.Explorer.GridSetItem;

namespace SyreVan.Grids.Storage.Synchronisation
{
    public interface IOnlineGridsClient
    {
        string DeviceId { get; }
        ApiHeader Header { get; }

        Task<OnlineGridsMemberLicence[]> CreateLicencesAsync(
            string computerCode,
            IEnumerable<OnlineGridsMemberLicence> licences,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsRemoteEditor> CreateRemoteEditorAsync(
            string email,
            bool allowNonExistent,
            CancellationToken cancellationToken
        );

        Task<string> DeleteGridBundleAsync(
            OnlineGridsGridBundle gridBundle,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsMemberLicence[]> DeleteLicencesAsync(
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Here the token comes before moduleKey, unlike the other methods, so positional calls
        /// must pass them in this order.
        /// </summary>
        Task DeleteModuleAsync(
            CancellationToken cancellationToken,
            string moduleKey
        );

        /// <summary>
        /// The token is optional here; default(CancellationToken) is the same as
        /// CancellationToken.None, so a call that leaves it out cannot be cancelled.
        /// </summary>
        Task DeleteRemoteEditorAsync(
            string email,
            bool emailIsEditee,
            CancellationToken cancellationToken = default
        );

        Task<OnlineGridsAccountInfo> GetAccountInfoAsync(
            CancellationToken cancellationToken
        );

        Task<OnlineGridsDevice[]> GetDevicesAsync(
            CancellationToken cancellationToken
        );

        Task<File[]> GetFileInfosAsync(
            string moduleKey,
            string timestamp,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Download progress arrives through an Action taking a long, whereas UploadGridBundleAsync
        /// reports through IProgress&lt;int&gt;; the two directions use different progress types.
        /// </summary>
        Task<byte[]> GetGridBundleAsync(
            OnlineGridsGridBundle gridBundle,
            Action<long> progressCallback,
            CancellationToken cancellationToken = default
        );

        Task<OnlineGridsGridBundleCategory[]> GetGridBundleCategoriesAsync(
            string languageCode,
            CancellationToken cancellationToken
        );

        Task<byte[]> GetGridBundleCategoryLogoAsync(
            OnlineGridsGridBundleCategory category,
            CancellationToken cancellationToken
        );

        Task<byte[]> GetGridBundleCategoryWhiteLogoAsync(
            OnlineGridsGridBundleCategory category,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// Takes seven string filters in a fixed order. Because they share a type, swapped
        /// arguments still compile, so named arguments help keep them apart.
        /// </summary>
        Task<OnlineGridsGridBundle[]> GetGridBundlesAsync(
            string categorySlug,
            string searchTerms,
            string language,
            string categoryLanguage,
            string memberEmailOrSlug,
            string searchKey,
            string alternativeVersionGroup,
            CancellationToken cancellationToken
        );

        Task<byte[]> GetGridBundleThumbnailAsync(
            OnlineGridsFile thumbnail,
            CancellationToken cancellationToken
        );

        Task<byte[]> GetGridModuleThumbnailAsync(
            OnlineGridsModule module,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsMemberLicence[]> GetLicencesAsync(
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The optional product parameter comes after the token, so a caller that needs product
        /// must pass the token first.
        /// </summary>
        Task<LegalTextMetadata> GetLicenceTextMetaDataAsync(
            LegalTextType legalTextType,
            string locale,
            CancellationToken cancellationToken,
            string product = ""
        );

        Task<OnlineGridsMember> GetMemberAsync(
            CancellationToken cancellationToken
        );

        Task<byte[]> GetMemberPhotoAsync(
            OnlineGridsFile file,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsModule[]> GetModulesAsync(
            CancellationToken cancellationToken
        );

        Task<OnlineGridsPurchaseReceipt> GetOnlineGridsPurchaseReceipt(
            CancellationToken cancellationToken
        );

        Task<OnlineGridsRemoteEditor[]> GetRemoteEditorsAsync(
            CancellationToken cancellationToken
        );

        /// <summary>
        /// LeaseLicencesAsync names the licence keys to lease, while ReleaseLicencesAsync takes no
        /// keys; both return OnlineGridsDeviceLicences.
        /// </summary>
        Task<OnlineGridsDeviceLicences> LeaseLicencesAsync(
            string[] licenceKeys,
            CancellationToken cancellationToken
        );

        /// <summary>
        /// The md5 is passed separately from data, so the signature itself does not check that the
        /// two match.
        /// </summary>
        Task PushFileAsync(
            OnlineGridsModule module,
            string md5,
            byte[] data,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsModule> PushModuleAsync(
            OnlineGridsModule module,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsDevice> RegisterDeviceAsync(
            CancellationToken cancellationToken
        );

        Task<OnlineGridsDeviceLicences> ReleaseLicencesAsync(
            CancellationToken cancellationToken
        );

        Task UnregisterDeviceAsync(
            string deviceId,
            CancellationToken cancellationToken
        );

        Task<OnlineGridsMember> UpdateMemberAsync(
            UserViewModelBase user,
            string locale,
            string apiLocale,
            CancellationToken cancellationToken = default
        );

        /// <summary>
        /// GridSetItem here is the Explorer type chosen by the using alias, even though the
        /// parameter is called fileName. Progress is reported as an int through IProgress, which
        /// comes after the token.
        /// </summary>
        Task<OnlineGridsGridBundle> UploadGridBundleAsync(
            OnlineGridsGridBundle gridBundle,
            GridSetItem fileName,
            System.IO.Stream data,
            string description, List<OnlineGridsGridBundleCategory> categories,
            CancellationToken cancellationToken,
            IProgress<int> progress
        );

    }
}
