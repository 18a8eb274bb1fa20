/*
 * Keeps a user's name, photo and Dropbox token in step with their online grids member record.
 * UpdateTimestamps stamps local edits with UTC times. Sync starts a background task that fetches
 * the member and applies each online value only when its timestamp is newer than the local one, or
 * when timestamps are ignored. After such an update it saves the user if anything changed. An
 * online Dropbox token is checked against the local account's email before it is adopted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;



namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class UserSettingsSync
    {
        private readonly UserViewModel _user;
        /// <summary>
        /// Built around SyncInternal, with a condition that the user is connected to the SyreVan
        /// account.
        /// </summary>
        private readonly SingleTask _syncTask;

        private static FileData EmptyFileData
        {
            get { return FileData.FromBytes(String.Empty, new byte[0], false); }
        }

        public UserSettingsSync(UserViewModel user)
        {
            _user = user;
            _syncTask = new SingleTask(SyncInternal, null, () => _user.IsConnectedToSyreVanAccount);
        }

        /// <summary>
        /// Looks for thumbnail.jpg in the UserSettings subfolder, which is opened read-write.
        /// </summary>
        private static bool ThumbnailFileExists(string userFolderPath)
        {
            return GridApp.DataStore.GetFolder(
                Path.Combine(userFolderPath, "UserSettings"), false, ArchiveMode.ReadWrite)
                .GetEntry("thumbnail.jpg") != null;
        }

        /// <summary>
        /// Returns true if the name, photo or accounts changed. The photo counts as changed when a
        /// set thumbnail reports a change, or when none is set but a thumbnail file still exists on
        /// disk.
        /// </summary>
        public bool UpdateTimestamps()
        {
            // With no original settings, the name is compared against null.
            var nameChanged = _user.Settings.Name != _user.Settings.GetOriginal()?.Name;
            var photoChanged = _user.Settings.Thumbnail != null ? _user.Settings.Thumbnail.HasChanged : ThumbnailFileExists(_user.FolderPath);
            var accountsChanged = UpdateAccountTimestamps();

            if (nameChanged) _user.Settings.NameTimestamp = DateTime.UtcNow;
            if (photoChanged) _user.Settings.ThumbnailTimestamp = DateTime.UtcNow;

            return nameChanged || photoChanged || accountsChanged;
        }

        public bool UpdateAccountTimestamps()
        {
            // The token to sync is compared with the original OAuth2Token; a missing original
            // compares as null.
            var accountsChanged = _user.Accounts.DropboxSettings.OAuth2TokenForSync != _user.Accounts.GetOriginal()?.DropboxSettings.OAuth2Token;

            if (accountsChanged)
            {
                Logger.Instance.InfoFormat("Dropbox token to upload: {0}", _user.Accounts.DropboxSettings.OAuth2TokenForSync != null ? "(Set)" : "(None)");
                _user.Accounts.DropboxSettings.AuthTokenTimestamp = DateTime.UtcNow;
                // Any Dropbox-disconnected notification is cleared once a token change has been
                // stamped.
                _user.Notifications[NotificationType.DropboxDisconnected] = null;
            }

            return accountsChanged;
        }

        public void WaitForSyncTask()
        {
            _syncTask.WaitForTask();
        }

        public void Sync()
        {
            _syncTask.TryStartTask();
        }

        private Task SyncInternal()
        {
            // Failures are handled by the utility with the given message; the lambda's null string
            // is only its result value.
            return LorladexAccountUtility.DoWithOnlineGridsErrorHandling(_user, "Failed to sync online grids settings with local settings", true, async () =>
            {
                var member = await OnlineGridsService.UpdateMemberAsync(_user);
                if (member != null)
                {
                    await UpdateSettingsFromOnlineGridsMember(member);
                }

                return (string)null;
            });
        }

        /// <summary>
        /// Photo, name and token are each compared on their own. The user is saved only when
        /// timestamps are honoured and at least one value was applied, so with ignoreTimestamps the
        /// caller must save.
        /// </summary>
        public async Task UpdateSettingsFromOnlineGridsMember(OnlineGridsMember member, bool ignoreTimestamps = false)
        {
            bool newerThumbnail = UpdateTimestampedProperty(member.PhotoTimeStamp, _user.Settings.ThumbnailTimestamp, ignoreTimestamps, t =>
            {
                // The photo is applied only if it is non-empty and its bytes differ from the
                // current image; identical bytes leave the local timestamp unchanged.
                bool propertyUpdated = member.Photo != null && member.Photo.Length > 0 && !member.Photo.SequenceEqual(_user.ImageBytes.ImageData);

                if (propertyUpdated)
                {
                    _user.ImageBytes = new DataSymbol(member.Photo, "image.jpg");
                    _user.Settings.ThumbnailTimestamp = t;
                }

                return propertyUpdated;
            });

            bool newerDisplayName = UpdateTimestampedProperty(member.DisplayNameTimeStamp, _user.Settings.NameTimestamp, ignoreTimestamps, t =>
            {
                _user.Name = member.DisplayName;
                _user.Settings.NameTimestamp = t;

                return true; // Always update as we don't have property changed events for Name
            });

            var newerDropboxToken = await UpdateDropboxTokenFromOnlineGridsMember(member, ignoreTimestamps);

            if (!ignoreTimestamps && (newerThumbnail || newerDisplayName || newerDropboxToken))
            {
                _user.Save(true, false);
            }
        }

        /// <summary>
        /// Returns whether the local token timestamp was moved to the online one. For example, with
        /// a local 10:00 and an online 10:05 the online token is newer; if it differs and is
        /// non-empty, the account email decides how it is applied.
        /// </summary>
        public async Task<bool> UpdateDropboxTokenFromOnlineGridsMember(OnlineGridsMember member, bool ignoreTimestamps = false)
        {
            var t = GetValidTimeStamp(member.DropboxTokenTimeStamp);
            var newerDropboxToken = _user.Accounts.DropboxSettings.AuthTokenTimestamp < t;
            var hasConflicts = false;

            if (ignoreTimestamps || newerDropboxToken)
            {
                if (member.DropboxOAuth2Token != _user.Accounts.DropboxSettings.OAuth2TokenForSync)
                {
                    if (!String.IsNullOrEmpty(member.DropboxOAuth2Token))
                    {
                        var email = await DropboxClient.GetDropboxEmail(member.DropboxOAuth2Token);
                        // With the same email the token is adopted directly. Otherwise
                        // CheckForExistingFilesAndApplyCredentials decides, and its callback marks
                        // a conflict.
                        if (email == _user.Accounts.DropboxSettings.Email)
                        {
                            _user.Accounts.DropboxSettings.OAuth2Token = member.DropboxOAuth2Token;
                            newerDropboxToken = true;
                        }
                        else
                        {
                            newerDropboxToken = await DropboxAccountUtility.CheckForExistingFilesAndApplyCredentials(
                                new DropboxClient(_user, DropboxAccountUtility.DropboxUnauthorizedNotification),
                                member.DropboxOAuth2Token, _user, () => Task.Run(() => hasConflicts = true));
                        }
                    }
                    else
                    {
                        // "removed" dropbox token online, so reset local account credentials to show "connect to dropbox" message
                        var wasAuthorised = _user.Accounts.DropboxSettings.HasCredentials;

                        // An empty online token resets local credentials; the unauthorised
                        // notification is shown only if credentials existed before.
                        _user.Accounts.DropboxSettings.ResetCredentials();

                        if (wasAuthorised)
                        {
                            DropboxAccountUtility.DropboxUnauthorizedNotification();
                        }
                    }
                }

                if (newerDropboxToken)
                {
                    _user.Accounts.DropboxSettings.AuthTokenTimestamp = t;
                }

                // A conflict leaves an empty-string disconnected notification; otherwise the
                // notification is cleared.
                _user.Notifications[NotificationType.DropboxDisconnected] = hasConflicts ? String.Empty : null;
            }

            return newerDropboxToken;
        }

        /// <summary>
        /// When nothing is applied this returns false. A missing online timestamp becomes the
        /// current time, which is newer than any earlier local stamp, so the online value is
        /// applied.
        /// </summary>
        private static bool UpdateTimestampedProperty(DateTime? onlineTimestamp, DateTime localTimestamp, bool ignoreTimestamps, Func<DateTime, bool> setProperty)
        {
            var t = GetValidTimeStamp(onlineTimestamp);

            var onlinePropertyIsNewer = localTimestamp < t;

            if (ignoreTimestamps || onlinePropertyIsNewer)
            {
                return setProperty(t);
            }

            return onlinePropertyIsNewer;
        }

        /// <summary>
        /// Future timestamps are logged but returned unchanged, so they still count as newer.
        /// </summary>
        private static DateTime GetValidTimeStamp(DateTime? onlineTimestamp)
        {
            var now = DateTime.UtcNow;
            var t = onlineTimestamp ?? now;

            if (t > now)
            {
                Logger.Instance.Info("Online grids returned UTC timestamp from the future, this is probably due to a device clock being incorrect");
            }

            return t;
        }
    }
}
