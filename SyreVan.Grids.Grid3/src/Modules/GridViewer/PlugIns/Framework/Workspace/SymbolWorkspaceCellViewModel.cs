/*
 * View model for a symbol workspace cell that, when no core is supplied, lazily builds one in edit
 * mode showing a sample text. It creates the text processor for the edit-mode language and
 * overrides the core's banner when one is given. Each symbol run of the sample text is matched to
 * a picture before the text is inserted into the core's text box. The built core is registered as
 * a disposable of the view model, and reading AutomationName forces it to exist.
 */
using SyreVan.Grids.Grid3.Framework.Localization;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.GridSetEditor.SpeechServices;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.Printing;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.GridSetViewerViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.SpecialCellViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Views;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Common.DocumentHandling;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Locales;
using SyreVan.Grids.Storage.Grid3.Localization;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Input;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public class SymbolWorkspaceCellViewModel : WorkspaceCellContentViewModel
    {
        private readonly string _editModeLanguage;
        private readonly string _editModeBanner;
        private readonly string _editModeText;

        private SymbolWorkspaceCore _core;
        public SymbolWorkspaceCore Core
        {
            // A core passed to a constructor is used as is; only a null core is created here,
            // once, and owned through AddDisposable.
            get { return _core ?? (_core = AddDisposable(CreateEditModeSymbolWorkspaceCoreInternal())); }
        }

        public SymbolWorkspaceCellViewModel(IWorkspaceInfoDefinition def, SymbolWorkspaceCore core, WorkspaceFabricationParameters parameters) : base(def.CellSubType, parameters.Activation, parameters.Content, parameters.Style)
        {
            _core = core;
            _editModeLanguage = parameters.Language;
            _editModeBanner = parameters.EditModeBanner;
            // Without explicit text, the sample is the workspace display name, a newline, and then
            // its edit-mode text.
            _editModeText = parameters.EditModeText ?? def.DisplayName + "\n" + def.EditModeText;
        }

        public SymbolWorkspaceCellViewModel(IWorkspaceInfoDefinition workspaceInfo, SymbolWorkspaceCore core, WritingAreaActivation writingAreaActivation, ICellCaptionAndImageContentViewModel captionAndImageContent, CellStyleContentViewModel styleContent, string editModeLanguage = null, string editModeBanner = null, string editModeText = null)
            : base(
                  workspaceInfo.CellSubType,
                  writingAreaActivation,
                  captionAndImageContent,
                  styleContent)
        {
            _core = core;
            _editModeLanguage = editModeLanguage;
            _editModeBanner = editModeBanner;
            _editModeText = editModeText ?? workspaceInfo.DisplayName + "\n" + workspaceInfo.EditModeText;
        }

        /// <summary>
        /// Hook that lets subclasses supply a different core; it receives the text processor that
        /// has already been built.
        /// </summary>
        protected virtual SymbolWorkspaceCore CreateEditModeSymbolWorkspaceCore(TextProcessor textProcessor)
        {
            return new SymbolWorkspaceCore(textProcessor);
        }

        private SymbolWorkspaceCore CreateEditModeSymbolWorkspaceCoreInternal()
        {
            var textProcessor = TextUtility.CreateDefaultTextProcessor(GridApp.Locales[_editModeLanguage]);
            var core = CreateEditModeSymbolWorkspaceCore(textProcessor);

            if(_editModeBanner != null)
            {
                core.BannerText = _editModeBanner;
            }

            var textBase = TextBase.FromString(_editModeText);
            foreach(var symbolRun in textBase.GetChildren<SymbolRun>())
            {
                // Each symbol run gets one picture found by searching its text, using the
                // processor's censor setting.
                symbolRun.Symbol = textProcessor.PictureSearchService.SearchOne(symbolRun.Text, textProcessor.TextProcessorOptions.CensorSymbols);
            }

            core.SymbolTextBox.Controller.Insert(textBase, false);
            return core;
        }

        public override string AutomationName
        {
            get
            {
                // Reading this creates the edit-mode core if none was supplied.
                return Core.SymbolTextBox.Document.Text;
            }
        }
    }
}
