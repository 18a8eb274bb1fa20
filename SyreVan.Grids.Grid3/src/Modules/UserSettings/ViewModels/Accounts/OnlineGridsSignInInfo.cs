namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts
{
    using System;
    using System.Threading.Tasks;

    using Grids.Grid3.Framework.Util;
    using Grids.Grid3.Modules.GridExplorer.ViewModels;
    using Storage;
    using Storage.Grid3.Accounts;
    using Storage.Synchronisation.Dropbox;
    using Storage.Synchronisation.OnlineGrids;

    public class OnlineGridsSignInInfo
    {
        public string Email { get; }
        public string Password { get; }
        public OnlineGridsMember? Member { get; }
        public bool HasDropboxGridSets { get; private set; }
        public bool HasValidDropboxSettings { get; private set; }
        public DropboxSettings DropboxSettings { get; private set; }

        public OnlineGridsSignInInfo(string email, string password, OnlineGridsMember member)
        {
            Email = email;
            Password = password;
            Member = member;
            DropboxSettings = new DropboxSettings
            {
                Token = member.DropboxToken,
                Secret = member.DropboxSecret,
                OAuth2Token = member.DropboxOAuth2Token
            };
        }

        public void ResetDropboxSettings()
        {
            DropboxSettings = new DropboxSettings();
            HasValidDropboxSettings = HasDropboxGridSets = false;
        }

        public async Task<bool> ValidateDropboxSettings(string? token = null)
        {
            HasValidDropboxSettings = HasDropboxGridSets = false;

            if (token != null)
            {
                DropboxSettings.OAuth2Token = token;
            }

            if (DropboxSettings.HasCredentials)
            {
                try
                {
                    var client = new DropboxClient(DropboxSettings);
                    int count = await client.GetCountExistingFiles(null, "Grid Sets", true);
                    HasDropboxGridSets = count > 0;

                    // And need to check token is valid too
                    await client.ApplyToken(DropboxSettings.OAuth2Token);
                    HasValidDropboxSettings = true;
                }
                catch (Exception ex)
                {
                    Logger.Instance.ErrorFormat("Failed to check for gridsets in dropbox account {0} - {1}",
                        DropboxSettings.Email, ex);

                    // No need to propagate the exception, this is all just to decide which steps the UI offers. It's an edge
                    // case that dropbox folder access is going to fail at this stage, and if it happens we'll just offer the
                    // user a different choice.
                }
            }
            return HasValidDropboxSettings;
        }

        /// <param name="user">The user to set the SyreVan and Dropbox account settings on</param>
        public void UpdateUserFromSettings(UserViewModel user)
        {
            user.Accounts.OnlineGridsSettings.SetCredentials(Email, Password);

            if (HasValidDropboxSettings)
            {
                user.Accounts.DropboxSettings.Email = DropboxSettings.Email;
                user.Accounts.DropboxSettings.SetCredentials(DropboxSettings.Token, DropboxSettings.Secret, DropboxSettings.OAuth2Token);
            }
            user.SaveLocal();
        }

        public static Action<UserViewModel> UpdateUserFromSettingsAction(OnlineGridsSignInInfo? signInInfo, Action<UserViewModel>? setNewUserAction = null)
        {
            return userViewModel =>
            {
                if (signInInfo != null)
                {
                    // Lots of stuff might have happened by the time this is called - user might have signed in or out of one or
                    // both accounts. Make sure we work with the current state.
                    signInInfo.UpdateUserFromSettings(userViewModel);

                    // In background, ignore exceptions
                    _ = LorladexAccountUtility.TransferLicencesAsync(userViewModel);
                }
                setNewUserAction?.Invoke(userViewModel);
            };
        }
    }
}
