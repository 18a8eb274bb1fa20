/*
 * Prompt shown when both the Dropbox account and this device already hold files, so the user picks
 * which side to keep. The constructor takes a snapshot of the local synchronised files.
 * PreparePromptContentAsync must be awaited before the page is shown, because it fills both
 * descriptions with file counts. Each command deletes one side's files and then shares a common
 * finish. That finish applies the token, runs the optional callback, saves the user and returns to
 * the root page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Dropbox.Api.Files;
using Newtonsoft.Json.Linq;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.TreeControls;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using static SyreVan.Grids.Storage.Grid3.GridSet;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.IO;
using SyreVan.Reflection;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;

public class DropboxExistingFilesResolutionViewModel : BrowserTabViewModelBase
{
    private readonly DropboxClient _dropboxClient;
    private readonly string _token;
    private readonly UserViewModel _user;
    private readonly IEnumerable<IArchiveEntry> _localFiles;
    private readonly Action _onResolved;
    private ICommand _keepThisComputerCommand;
    private ICommand _keepDropboxCommand;

    public DropboxExistingFilesResolutionViewModel(BrowserWindowViewModelBase window,
        string name,
        DropboxClient dropboxClient,
        string token,
        UserViewModel user,
        Action onResolved = null) : base(window)
    {
        Name = name;
        _dropboxClient = dropboxClient;
        _token = token;
        _user = user;
        // The list is copied at construction. The counts and the files KeepDropboxCommand deletes
        // are therefore the files present when the page was built. GridSetsInfo.info is left out
        // of both, compared without regard to case.
        _localFiles = GridApp.DropboxManager.GetSynchronisedFiles()
            .Where(f => !string.Equals(f.Name, "GridSetsInfo.info", StringComparison.OrdinalIgnoreCase))
            .ToList();
        _onResolved = onResolved;
    }

    public async Task PreparePromptContentAsync()
    {
        // Any local file that is not a grid set is counted as a recording. For example, 5 files of
        // which 3 are grid sets gives 2 recordings.
        var countLocalGridSets = _localFiles.Count(l => SyncFileFilter.GetFileType(l.FullName) == FileType.GridSet);
        int countLocalRecordings = _localFiles.Count() - countLocalGridSets;
        // The user's folder path is removed from the archive folder path, so Dropbox is queried
        // with the part below the user folder.
        var countDropboxGridSets = await
            _dropboxClient.GetCountExistingFiles(_token, GridApp.UserGridSets.ArchiveFolder.FullName.Replace(_user.FolderPath, string.Empty), true);

        var entries = await _dropboxClient.GetFolderEntries(_token);
        int countDropboxRecordings = 0;
        // Only top-level Dropbox folders whose names match a known locale key are searched for
        // recordings. For each one, the files in that locale's message bank folder are added to
        // the count.
        foreach (var locale in entries.Entries.OfType<FolderMetadata>().Select(f => f.Name).Intersect(GridApp.Locales.Keys))
        {
            var messageBanking = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.MessageBank, _user, locale);

            var count = await _dropboxClient.GetCountExistingFiles(_token, messageBanking.FullName.Replace(_user.FolderPath, string.Empty), false);
            countDropboxRecordings += count;
        }

        {
            // Both descriptions open with a sentence naming the user and a blank line, and the
            // counts are added after it.
            KeepThisComputerDescription = string.Format(StringTranslator.T("Delete the files in Dropbox and replace them with {0}'s grid sets.  Other devices connected to this account will get {0}'s grid sets.", "User Settings"), _user.Name);
            KeepThisComputerDescription += Environment.NewLine + Environment.NewLine;
            KeepDropboxDescription = string.Format(
                StringTranslator.T("Delete {0}'s files on this device and replace them with the grid sets from Dropbox.", "User Settings"), _user.Name);
            KeepDropboxDescription += Environment.NewLine + Environment.NewLine;
        }

        // Recordings are mentioned only if either side has any. For example, 0 local and 0 remote
        // gives grid-set counts only. 0 local and 4 remote gives both sentences with grid sets and
        // recordings.
        if (countLocalRecordings == 0 && countDropboxRecordings == 0)
        {
            KeepThisComputerDescription += string.Format(StringTranslator.T("There are {0} grid sets on this device.", "User Settings"), countLocalGridSets);
            KeepDropboxDescription += string.Format(StringTranslator.T("There are {0} grid sets on Dropbox.", "User Settings"), countDropboxGridSets);
        }
        else
        {
            KeepThisComputerDescription += string.Format(StringTranslator.T("There are {0} grid sets and {1} recordings on this device.", "User Settings"), countLocalGridSets, countLocalRecordings);
            KeepDropboxDescription += string.Format(StringTranslator.T("There are {0} grid sets and {1} recordings on Dropbox.", "User Settings"), countDropboxGridSets, countDropboxRecordings);
        }
    }

    public override string Name { get; }

    /// <summary>
    /// OK is hidden, so the page can only be answered through the two keep commands.
    /// </summary>
    public override bool IsOKVisible => false;

    public string Header => StringTranslator.T("There are already files in this Dropbox account, and on this device.  Which ones do you want to keep?", "User Settings");

    public string KeepThisComputerHeader => StringTranslator.T("Keep files from this device", "User Settings");

    public string KeepThisComputerLabel => StringTranslator.T("_Device", "User Settings");

    public string KeepThisComputerDescription { get; private set; }

    public string KeepDropboxHeader => StringTranslator.T("Keep files from Dropbox", "User Settings");

    public string KeepDropboxLabel => StringTranslator.T("_Dropbox", "User Settings");

    public string KeepDropboxDescription { get; private set; }

    public ICommand KeepThisComputerCommand
    {
        get
        {
            return _keepThisComputerCommand ?? (_keepThisComputerCommand = new RelayCommand(async () =>
            {
                await Form.DoAsyncAction(SyreVan.ComponentModel.FormSubmitProgressStyle.SectionProgress, async () =>
                {
                    Form.SetStatusSubmitting(StringTranslator.T("Deleting from Dropbox...", "User Settings"));
                    // The Dropbox files are removed before the token is applied, so the account
                    // starts from this device's files.
                    await _dropboxClient.DeleteExistingFiles(_token);
                    await ApplyTokenAndSaveAsync();
                }, DisableNavigation);

            }));
        }
    }

    public ICommand KeepDropboxCommand
    {
        get
        {
            return _keepDropboxCommand ?? (_keepDropboxCommand = new RelayCommand(async () =>
            {
                await Form.DoAsyncAction(SyreVan.ComponentModel.FormSubmitProgressStyle.SectionProgress, async () =>
                {
                    Form.SetStatusSubmitting(StringTranslator.T("Deleting from this computer...", "User Settings"));

                    // Only the files in the constructor's snapshot are deleted.
                    foreach (var localFile in _localFiles)
                        localFile.Delete(false);

                    await ApplyTokenAndSaveAsync();
                }, DisableNavigation);

            }));
        }
    }

    /// <summary>
    /// Saving the user comes after ApplyToken and the callback, so the save includes whatever they
    /// change on the user.
    /// </summary>
    private async Task ApplyTokenAndSaveAsync()
    {
        Form.SetStatusSubmitting(StringTranslator.T("Updating Lorladex account...", "User Settings"));

        await _dropboxClient.ApplyToken(_token);
        _onResolved?.Invoke();

        _user.SaveLocal();
        Form.ResetStatus();

        GoToRoot();
    }
}
