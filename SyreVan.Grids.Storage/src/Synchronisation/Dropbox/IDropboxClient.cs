using Dropbox.Api;
using Dropbox.Api.Files;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;


namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    public interface IDropboxClient
    {
        Task ApplyToken(string token);
        Task CheckConnection();
        Task<bool> CheckForExistingFiles(string accessToken);
        Task<FileMetadata> CommitUploadFile(string path, string parentRevision, IDropboxManager dropboxManager, UploadSessionCursor sessionCursor, CancellationToken cancellationToken);
        Task<UploadSessionCursor> ContinueUploadFile(string path, Stream fileStream, UploadSessionCursor sessionCursor, CancellationToken cancellationToken);
        void CreateFolder(string path);
        Task DeleteAll(CancellationToken cancellationToken);
        Task DeleteExistingFiles(string accessToken);
        Task<Metadata> DeleteFile(string path, CancellationToken cancellationToken);
        Task DisableAccessToken();
        Task<Stream> DownloadFile(string path, string rev, CancellationToken cancellationToken);
        Task<int> GetCountExistingFiles(string accessToken, string path = null, bool gridSetsOnly = false);
        Task<ListFolderResult> GetDelta(CancellationToken cancellationToken);
        Task<ListFolderLongpollResult> GetPendingChanges(CancellationToken cancellationToken);
        string ParseToken(Uri redirectedUri);
        Task<FileMetadata> RenameFile(string oldPath, string newPath, CancellationToken cancellationToken);
        Task<UploadSessionCursor> StartUploadFile(string path, Stream stream, CancellationToken cancellationToken);

        /// <summary>
        /// If the passed exception was an HTTP exception with a status code of either <see cref="HttpStatusCode.Unauthorized"/> or
        /// <see cref="HttpStatusCode.Forbidden"/>, this will reset the <see cref="DropboxCredentials"/> and return <see langword="true"/>.
        /// Has no affect unless the user manually re-links with Dropbox once <see cref="AccessToken"/> is cleared.
        /// Otherwise returns <see langword="false"/>.
        /// </summary>
        bool ResetCredentialsIfUnauthorized(Exception ex);
        Task<ListFolderResult> GetFolderEntries(string accessToken, string path);
    }
}
