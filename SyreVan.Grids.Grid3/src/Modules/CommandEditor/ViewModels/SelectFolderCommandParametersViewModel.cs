/*
 * Edits the folder name stored in a set-folder command's parameters. On Grid3 the name is an
 * editable text box. Other platforms show only read-only display text from the media file browser.
 * Every platform gets a Browse button that opens the browser's folder picker and writes the result
 * back.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class SelectFolderCommandParametersViewModel : CommandParametersViewModel
    {
        private readonly IMediaFileBrowser _mediaFileBrowser;
        /// <summary>
        /// Created on every platform, even when only the text block is shown, so that Configure
        /// always has an editor to write the chosen folder into.
        /// </summary>
        private readonly TextBoxCommandParameterEditorViewModel _textEditor;

        public string Text
        {
            get => SetFolderCommandDefinitionBase.GetFolderName(Command.Model.Parameters);
            set
            {
                SetFolderCommandDefinitionBase.SetFolderName(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Text));
            }
        }

        [DependsOn(nameof(Text))]
        public string DisplayText => _mediaFileBrowser.GetDisplayTextForFolder(Text);

        /// <summary>
        /// The method is async void because it is invoked by the button callback. If
        /// BrowseForFolder returns null, Text is left unchanged.
        /// </summary>
        private async void Configure()
        {
            var dir = await _mediaFileBrowser.BrowseForFolder(Text, Command.EditingContext.ParentClosable);
            if (dir != null)
                _textEditor.Value = dir;
        }

        public SelectFolderCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            // The browser service is fetched from the global container before the editors are
            // built, and DisplayText relies on it.
            _mediaFileBrowser = ServiceContainer.GlobalInstance.GetService<IMediaFileBrowser>();
            _textEditor = new TextBoxCommandParameterEditorViewModel(() => Text);
            if (PlatformUtility.PlatformType == PlatformType.Grid3)
                AddItem(_textEditor);
            else
                AddItem(new TextBlockCommandParameterEditorViewModel(() => DisplayText));
            AddItem(new ButtonCommandParameterEditorViewModel(Configure, StringTranslator.T("Browse", "Grid Editor"), ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions), 1);
        }
    }
}
