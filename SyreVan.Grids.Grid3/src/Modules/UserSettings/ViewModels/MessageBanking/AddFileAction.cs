/*
 * Adds one recording file to the user's message bank for a language. The file's stream is written
 * into that language's message-bank archive folder, then the stored entry is read back, parsed and
 * created or updated in the repository. Undo throws NotSupportedException.
 */
using System;
using System.IO;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;

public class AddFileAction : EditAction<FileData>
{
    private readonly string _language;
    private readonly FileData _newFile;

    public AddFileAction(string language, FileData newFile)
    {
        _language = language;
        _newFile = newFile;
    }
    
    protected override void OnExecute()
    {
        using (var folder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.MessageBank, 
                   GridApp.User, _language))
        {
            // Only the bare file name is kept, so the entry is written and read back under the
            // same top-level name.
            var fileName = Path.GetFileName(_newFile.FileName);
            folder.WriteEntry(_newFile.GetStream(), fileName);
            GridApp.GetUserMessageBankRepository(GridApp.Locales[_language]).CreateOrUpdateRecording(MessageBankTagging.TryParse(folder.GetEntry(fileName)));
        }
    }

    protected override void OnUndo()
    {
        throw new NotSupportedException();
    }
}
