/*
 * Edit action that removes one recording for a language. It deletes the file from the current
 * user's message bank archive folder and then removes the recording from that locale's repository.
 * Undo restores nothing.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;

public class RemoveFileAction : EditAction<FileData>
{
    private readonly string _language;
    private readonly string _fileNameToDelete;

    public RemoveFileAction(string language, string fileNameToDelete)
    {
        _language = language;
        _fileNameToDelete = fileNameToDelete;
    }

    protected override void OnExecute()
    {
        // The archive folder is disposed as soon as the entry is handled. A missing entry is
        // skipped rather than treated as an error.
        using (var messageBankAudioFolder = GridApp.DataStore.GetArchiveCollectionFolder(
                   ArchiveLanguageContentType.MessageBank, GridApp.User, _language))
        {
            var recordingEntry = messageBankAudioFolder.GetEntry(_fileNameToDelete);
            recordingEntry?.Delete(true);
        }

        // _language must be a key of GridApp.Locales. The repository deletion runs even when no
        // archive entry was found.
        var repository = GridApp.GetUserMessageBankRepository(GridApp.Locales[_language]);

        repository.DeleteRecording(_fileNameToDelete);
    }

    // The recording is deleted for good: there is nothing to put back.
    protected override void OnUndo()
    {
    }
}
