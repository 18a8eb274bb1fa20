/*
 * Tests signing in to an online account from the user window. The connector's API host is pointed
 * at a local server object for the lifetime of each test instance. The constructor reads
 * ProgramFixture.Root only for its side effect before setting the host override, and Dispose
 * restores the previous host and stops the server. SignUpAsync creates the member from another
 * device, and OpenSignInAsync walks from the explorer through the user window and accounts tab to
 * the sign-in page. CloseAsync resets the credentials and restores and saves the user's name, so
 * later tests see the original user.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Storage.Tests.Sync;

namespace SyreVan.Grids.Grid3.Tests.Windows.Users
{
    /// <summary>The user's Lorladex (Online Grids) account, against the service's stand-in on this machine.</summary>
    public sealed class AccountsTests : IDisposable
    {
        private readonly OnlineGridsServer _server = new OnlineGridsServer();
        /// <summary>
        /// Captured when the instance is built so Dispose can put back whatever host was in use
        /// before, even when it is null.
        /// </summary>
        private readonly string _previousHost = OnlineGridsConnector.ApiHostOverride;

        public AccountsTests()
        {
            _ = Editing.ProgramFixture.Root;
            OnlineGridsConnector.ApiHostOverride = _server.Address;
        }

        public void Dispose()
        {
            OnlineGridsConnector.ApiHostOverride = _previousHost;
            _server.Dispose();
        }

        /// <summary>A member of the service, signed up from another device.</summary>
        internal static Task SignUpAsync(string email, string password, string displayName) =>
            OnlineGridsConnector.CreateMemberAsync(new OnlineGridsDevice { UniqueId = "other", DisplayName = "other" }, email, password, displayName, "en-GB", "en-GB", null, false, CancellationToken.None);

        /// <summary>The user window's Lorladex account sign-in page, as the user reaches it from the explorer.</summary>
        internal static async Task<(GridWindowViewModel Window, UsersWindowViewModel Users, LorladexAuthenticationViewModel SignIn)> OpenSignInAsync()
        {
            var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Explorer);
            ((GridExplorerViewModelBase)window.ActiveView).ExplorerMenu.SettingsRibbonGroup.ChangeUserCommand.Execute(null);
            var users = await ProgramWindows.WaitForAsync<UsersWindowViewModel>();
            var accounts = users.Tabs.Items.OfType<AccountsViewModel>().Single();
            users.Tabs.SelectedTab = accounts;
            accounts.Lorladex.ConfigureCommand.Execute(null);
            // Each step is asserted by page type, so a wrong turn in the navigation fails at that
            // step rather than at a later cast.
            var lorladex = Assert.IsType<LorladexViewModel>(users.Tabs.CurrentPage);
            lorladex.Commands.Single(c => c.Header == "Existing account").Command.Execute(null);
            return (window, users, Assert.IsType<LorladexAuthenticationViewModel>(users.Tabs.CurrentPage));
        }

        /// <summary>Signs the user out again and puts the user's name back.</summary>
        internal static async Task CloseAsync(GridWindowViewModel window, UsersWindowViewModel users, string name)
        {
            // The user window is closed and its close awaited before the program window is
            // disposed. Credentials are reset and the name restored before Save, so the undone
            // state is what gets written.
            await WindowManager.CloseAsync(users);
            await ProgramWindows.WaitForClosedAsync(users);
            window.Dispose();
            GridApp.User.Accounts.OnlineGridsSettings.ResetCredentials();
            GridApp.User.Name = name;
            GridApp.User.Save(true, true);
        }

        [Fact]
        public async Task SigningInToALorladexAccountConnectsTheUserAndKeepsTheAccount()
        {
            await SignUpAsync("sam@example.org", "secret", "Sam Online");
            var (window, users, signIn) = await OpenSignInAsync();
            // Read before submitting, because a successful sign-in replaces the user's name with
            // the account's.
            var name = GridApp.User.Name;
            try
            {
                signIn.Email = "sam@example.org";
                signIn.Password = StringEncrypter.Encrypt("secret"); // as the password box hands it on
                Assert.True(signIn.CanSubmit);
                signIn.SubmitCommand.Execute(null);

                // Waits both for the page to move on and for submitting to end. The form status
                // message goes into the failure text, so a refused sign-in says why.
                await ProgramWindows.WaitUntilAsync(() => users.Tabs.CurrentPage is not LorladexAuthenticationViewModel && !signIn.Form.IsSubmitting, "the sign-in page stayed: " + signIn.Form.Status?.Message);
                Assert.True(GridApp.User.IsConnectedToSyreVanAccount);
                Assert.Equal("Sam Online", GridApp.User.Name); // the account's name
                Assert.True(_server.Devices.ContainsKey("sam@example.org")); // this computer registered with the service

                // Reloads Accounts.xml from the user's folder rather than reading the in-memory
                // settings, so the asserts check what was written. The password is stored
                // encrypted, so it is decrypted before comparing.
                var saved = Storage.Grid3.Accounts.Accounts.CreateOrLoad(() => GridApp.DataStore.GetFolder(System.IO.Path.Combine(GridApp.User.FolderPath, "Accounts"), false), "Accounts.xml");
                Assert.Equal("sam@example.org", saved.OnlineGridsSettings.Email);
                Assert.Equal("secret", StringEncrypter.Decrypt(saved.OnlineGridsSettings.Password));
            }
            finally
            {
                await CloseAsync(window, users, name);
            }
        }

        [Fact]
        public async Task AWrongPasswordIsRefusedAndLeavesTheUserSignedOut()
        {
            await SignUpAsync("alex@example.org", "secret", "Alex");
            var (window, users, signIn) = await OpenSignInAsync();
            var name = GridApp.User.Name;
            try
            {
                signIn.Email = "alex@example.org";
                Assert.False(signIn.CanSubmit); // no password yet
                signIn.Password = StringEncrypter.Encrypt("guess");
                signIn.SubmitCommand.Execute(null);

                // A submission-response status means the server has answered. The asserts then
                // show that nothing changed: the page stays, the user is not connected, the name
                // is kept and no device is registered.
                await ProgramWindows.WaitUntilAsync(() => signIn.Form.Status is FormStatusViewModel.SubmissionResponse, "no answer to the sign-in");
                Assert.Same(signIn, users.Tabs.CurrentPage);
                Assert.False(GridApp.User.IsConnectedToSyreVanAccount);
                Assert.Equal(name, GridApp.User.Name);
                Assert.False(_server.Devices.ContainsKey("alex@example.org"));
            }
            finally
            {
                await CloseAsync(window, users, name);
            }
        }
    }
}
