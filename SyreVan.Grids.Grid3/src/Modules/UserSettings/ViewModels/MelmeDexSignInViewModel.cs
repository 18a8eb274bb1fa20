/*
 * Backs a browser-window tab where the user signs a MelmeDex account in or out for personalised
 * voices. One command does both jobs and picks the branch from HasUserCredentials. Signing in asks
 * the voice manager to check the typed credentials and, on success, writes them to the user's
 * account settings. Signing out, after a confirmation box, drops the stored credentials and
 * repoints any language voice that used one of the account's voices. Both paths save the user and
 * ask the speech service to refresh licences, and editing either field clears the form's
 * validation message.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class MelmeDexSignInViewModel : BrowserTabViewModelBase
{
    private readonly IVoiceManager _voiceManager;
    private readonly ISpeechService _speechService;
    /// <summary>
    /// Backing field for HasUserCredentials; it decides which branch the command runs.
    /// </summary>
    private bool _signedIn;
    private string _encryptedPassword;
    private string _username;
    private ICommand _signInOutCommand;

    public override string Name => StringTranslator.T("MelmeDex", "Voice Window");

    public string PasswordLabel => StringTranslator.T("Password", "Voice Window");
    public string UsernameLabel => StringTranslator.T("Username", "Voice Window");

    /// <summary>
    /// Tied by DependsOn to HasUserCredentials, so the button text switches between Sign in and
    /// Sign out as that flag changes.
    /// </summary>
    [DependsOn(nameof(HasUserCredentials))]
    public string SignInLabel => !HasUserCredentials
        ? StringTranslator.T("Sign in", "Voice Window")
        : StringTranslator.T("Sign out", "Voice Window");

    public bool HasUserCredentials
    {
        get => _signedIn;
        set
        {
            _signedIn = value;
            NotifyOfPropertyChange();
        }
    }

    [DependsOn(nameof(EncryptedPassword))]
    public bool EncryptedPasswordIsEmpty => string.IsNullOrWhiteSpace(EncryptedPassword);

    /// <summary>
    /// Holds the password in encrypted form: the command decrypts it only for the voice-manager
    /// call and stores it in settings unchanged.
    /// </summary>
    public string EncryptedPassword
    {
        get => _encryptedPassword;
        set
        {
            _encryptedPassword = value;
            Form.ResetStatus();
            NotifyOfPropertyChange();
        }
    }

    [DependsOn(nameof(Username))]
    public bool UsernameIsEmpty => string.IsNullOrWhiteSpace(Username);

    public string Username
    {
        get => _username;
        set
        {
            _username = value;
            Form.ResetStatus();
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// A stored non-empty username is taken as signed in without contacting the service, and the
    /// stored password is loaded with it. With no speech service passed, the global service
    /// container supplies one.
    /// </summary>
    public MelmeDexSignInViewModel(BrowserWindowViewModelBase window, IVoiceManager voiceManager, ISpeechService speechService = null) : base(window)
    {
        _speechService = speechService ?? ServiceContainer.GlobalInstance.GetService<ISpeechService>();
        _voiceManager = voiceManager;
        var currentUser = GridApp.User?.Accounts.MelmeDexSettings.Username;
        if (!string.IsNullOrEmpty(currentUser))
        {
            Username = currentUser;
            EncryptedPassword = GridApp.User?.Accounts.MelmeDexSettings.EncryptedPassword;
            HasUserCredentials = true;
        }
    }

    public ICommand SignInOutCommand
    {
        get
        {
            // Created on first read. It can run only while both fields have non-whitespace text,
            // and WithNotifier re-checks this whenever either emptiness flag changes;
            // AddDisposable registers the notifier.
            return _signInOutCommand ?? (_signInOutCommand = new DelegateCommand(async () =>
                {
                    if (!HasUserCredentials)
                    {
                        var voiceStatusInfo = _voiceManager.GetPersonalisedVoicesInfo(Username, StringEncrypter.Decrypt(EncryptedPassword));

                        // No-internet is checked before authentication, so an offline attempt
                        // reports the connection message rather than invalid credentials.
                        if (voiceStatusInfo.NoInternet)
                        {
                            Form.SetStatusValidation(StringTranslator.T("No internet connection detected, please make sure your device is connected to the internet and try again.", "Voice Window"));
                        }
                        else if (!voiceStatusInfo.Authenticated)
                        {
                            Form.SetStatusValidation(StringTranslator.T("Invalid credentials, please try again.", "Voice Window"));
                        }
                        else
                        {
                            // Only an authenticated result reaches here; the typed values are
                            // stored and saved before the tab switches to its signed-in state.
                            GridApp.User.Accounts.MelmeDexSettings.Username = Username;
                            GridApp.User.Accounts.MelmeDexSettings.EncryptedPassword = EncryptedPassword;
                            GridApp.User.Save(true, true);
                            HasUserCredentials = true;
                            Form.ResetStatus();
                            _speechService.RefreshLicences();
                        }
                    }
                    else
                    {
                        if (await MessageBoxUtility.ShowAsync(StringTranslator.T("Are you sure you want to sign out of your MelmeDex account? This will remove access to your MelmeDex voice.", "Voice Window"), StringTranslator.T("Grid", "Voice Window"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) == PlatformMessageBoxResult.Yes)
                        {
                            var user = GridApp.User;
                            var v = user.Accounts.MelmeDexSettings;
                            // Looks up the account's voices with the stored credentials before
                            // they are cleared below, since afterwards nothing is left to look
                            // them up with.
                            var voiceStatusInfo = _voiceManager.GetPersonalisedVoicesInfo(v.Username, StringEncrypter.Decrypt(v.EncryptedPassword));
                            v.Username = null;
                            v.EncryptedPassword = null;
                            Username = null;
                            EncryptedPassword = null;
                            HasUserCredentials = false;

                            // In each language, a private or public voice whose id matches one of
                            // the account's voices switches to the first entry of that language's
                            // sorted voice list, or to a placeholder named None if the list is
                            // empty. Example: a public voice set to the account's voice, with
                            // voice B first in the list, ends up as B.
                            foreach (var languageSetting in user.Settings.Languages)
                            {
                                var nextBestVoiceForLanguage = _speechService.GetSortedVoicesForLanguage(languageSetting.Language, true).FirstOrDefault() ?? new SpeechVoiceInfo(() => null) { Name = StringTranslator.T("None", "General") };
                                foreach (var voiceInfo in voiceStatusInfo.VoicesInfo)
                                {
                                    ReplacePersonalVoiceWithNextVoice(languageSetting.PrivateVoice, voiceInfo.Id, nextBestVoiceForLanguage.Id);
                                    ReplacePersonalVoiceWithNextVoice(languageSetting.PublicVoice, voiceInfo.Id, nextBestVoiceForLanguage.Id);
                                }
                            }

                            GridApp.User.Save(true, true);
                            _speechService.RefreshLicences();
                        }
                    }
                }, () => !UsernameIsEmpty && !EncryptedPasswordIsEmpty)
                .WithNotifier(this, x => AddDisposable(x), (x => x.UsernameIsEmpty), (x => x.EncryptedPasswordIsEmpty)));
        }
    }

    /// <summary>
    /// Changes the setting only on an exact id match, so other voices are left as they are.
    /// </summary>
    private static void ReplacePersonalVoiceWithNextVoice(VoiceSettings voiceSettings, string personalVoiceId, string nextVoiceId)
    {
        if (voiceSettings.Id == personalVoiceId)
        {
            voiceSettings.Id = nextVoiceId;
        }
    }
}
