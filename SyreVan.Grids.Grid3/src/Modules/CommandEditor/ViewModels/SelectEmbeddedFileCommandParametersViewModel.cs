/*
 * Edits the parameters of a command that embeds a media file. The browse button lets the user pick
 * a file, which is size-checked, read into FileData and stored in the command's parameters. The
 * test button extracts that data to a temporary file and previews it. When a grid editor exists,
 * the new data is stored through the grid editing context's action; otherwise it is written
 * directly. The test button is enabled only while file data is present.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class SelectEmbeddedFileCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// 50 × 1024 × 1024 = 52,428,800 bytes.
        /// </summary>
        const long _maxFileSize = 50 * 1024 * 1024; // 50 MB

        private readonly ExternalFileType _fileType;
        protected readonly ButtonCommandParameterEditorViewModel _testButton;

        protected string PlayNowButtonText => StringTranslator.T("Play Now", "Grid Editor");

        public SelectEmbeddedFileCommandParametersViewModel(CommandViewModel command, ExternalFileType fileType)
            : base(command)
        {
            _fileType = fileType;
            AddItem(new ButtonCommandParameterEditorViewModel(async p =>
            {
                await BrowseForFileAsync(p);
            }, StringTranslator.T("Browse", "Grid Editor"), ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), 1);

            // Images get the "View Now" label, and every other file type gets the play label.
            var playNowStr = fileType == ExternalFileType.Image ? StringTranslator.T("View Now", "Grid Editor") : PlayNowButtonText;
            _testButton = new ButtonCommandParameterEditorViewModel(Test, playNowStr, ButtonCommandParameterEditorViewModel.ButtonIcons.Test);
            AddItem(_testButton, 2);

            // Sets the initial state from any file data the command already holds.
            UpdateTestButton();
        }

        protected virtual async Task BrowseForFileAsync(object parameter)
        {
            var files = await ServiceContainer.GlobalInstance.GetService<IMediaFileBrowser>().BrowseForFile(_fileType, parameter, null, false);
            // SingleOrDefault yields null when no file came back, which the next step treats as
            // nothing to do. More than one result would throw.
            await OnBrowsedForNewFileAsync(files.SingleOrDefault(), true);
        }

        public FileData FileData
        {
            // Reads and writes straight through the command model's parameters with no local copy,
            // so changes applied by ChangeSettingAction show up here.
            get => OpenEmbeddedFileCommandDefinitionBase.GetFileData(Command.Model.Parameters);
            set
            {
                OpenEmbeddedFileCommandDefinitionBase.SetFileData(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(FileData));
            }
        }

        protected async Task OnBrowsedForNewFileAsync(IMediaFileResult mediaFileResult, bool validateSize = true)
        {
            await PersisterExceptionHandler.TryActionWithRetry(async () =>
            {
                if (mediaFileResult != null)
                {
                    // A file over the limit shows a message and stops here, leaving the current
                    // file data unchanged.
                    if (validateSize && !await ValidateFileSize(mediaFileResult))
                        return;

                    using (var stream = mediaFileResult.GetStream())
                    {
                        var fileData = FileData.FromStream(mediaFileResult.FileExtension, stream);
                        // Without a grid editor the value is set directly. With one, the change is
                        // recorded as a ChangeSettingAction on the grid editing context.
                        if (Command.EditingContext.GridEditor == null)
                            FileData = fileData;
                        else
                            Command.EditingContext.GridEditingContext.DoAction(new ChangeSettingAction<FileData>(() => FileData, f => FileData = f, fileData));
                    }
                    // Runs after the data is stored, so the test button becomes enabled once data
                    // exists.
                    UpdateTestButton();
                }
            }, StringTranslator.T("Failed to open file.  Would you like to try again?", "File Extensions"));
        }

        protected virtual void Test()
        {
            // The temporary name pattern comes from the concrete class name, so each subclass gets
            // its own pattern.
            var filepath = TempFileExtractor.Extract(FileData, "Media", GetType().Name +" {0}", "media");
            ServiceContainer.GlobalInstance.GetService<IMediaFileBrowser>().PreviewFile(filepath);
        }

        private void UpdateTestButton()
        {
            _testButton.Command.IsEnabled = FileData != null;
        }

        public static async Task<bool> ValidateFileSize(IMediaFileResult mediaFileResult)
        {
            var fileSize = mediaFileResult.GetFileSize();
            // The check is strictly greater than, so a file of exactly 50 MB passes.
            if (fileSize > _maxFileSize)
            {
                var selected = FileData.BytesToHumanReadableString(fileSize);
                var max = FileData.BytesToHumanReadableString(_maxFileSize);
                var builder = new StringBuilder();
                builder.AppendLine(string.Format(StringTranslator.T("The file you selected ({0}) is larger than the maximum allowed ({1}).", "Grid Editor"), selected, max));
                builder.AppendLine();
                builder.AppendLine(StringTranslator.T("You can make this file smaller by:", "Grid Editor"));
                builder.AppendLine();
                builder.AppendLine(StringTranslator.T(" - Saving it again using a lower quality", "Grid Editor"));
                builder.AppendLine(StringTranslator.T(" - Saving it again in a more efficient format", "Grid Editor"));
                builder.AppendLine(StringTranslator.T(" - Selecting a shorter media clip", "Grid Editor"));
                // Returns false only after the awaited message box closes.
                await MessageBoxUtility.ShowAsync(builder.ToString(), null, PlatformMessageBoxButton.OK, PlatformMessageBoxResult.None);
                return false;
            }
            return true;
        }
    }
}
