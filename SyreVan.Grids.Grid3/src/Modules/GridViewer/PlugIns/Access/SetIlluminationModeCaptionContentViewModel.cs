/*
 * Supplies the caption and symbol of a cell that shows the illumination mode. It chooses a low or
 * high form from the access plug-in's IsIrIlluminationEnabled flag each time they are read. The
 * constructor subscribes to the plug-in's change event, whose handler raises change notices for
 * Symbol and Caption so that bindings read them again. It then asks the plug-in to refresh its
 * indicators. Without a plug-in, the cell shows the high form and never updates.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.Articulators.AudioDescription;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.MenuBane;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Style;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.IconSymbols.Icons;
using SyreVan.Imaging;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Windows;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access
{
    public class SetIlluminationModeCaptionContentViewModel : ViewModelBase, ICellCaptionAndImageContentViewModel, IHasAudioDescription, ISwitchSymbolLiveCellViewModel
    {
        private readonly AccessPlugIn _accessPlugin;
        private readonly CaptionAndImageCellContent _model;

        private static readonly LibrarySymbol _lowIrLibrarySymbol = new LibrarySymbol("[GRID3X]ir_low.wmf");
        private static readonly LibrarySymbol _highIrLibrarySymbol = new LibrarySymbol("[GRID3X]ir_high.wmf");

        /// <summary>
        /// True selects the low symbol and caption. False, or a missing plug-in, selects the high
        /// ones.
        /// </summary>
        public ISymbol Symbol => (_accessPlugin?.IsIrIlluminationEnabled ?? false) ? _lowIrLibrarySymbol : _highIrLibrarySymbol;

        public string Caption => (_accessPlugin?.IsIrIlluminationEnabled ?? false) ? _lowIrCaption : _highIrCaption;

        /// <summary>
        /// Both captions are translated once per instance, when it is created.
        /// </summary>
        private string _lowIrCaption = StringTranslator.T("Low", "Grid Viewer");
        private string _highIrCaption = StringTranslator.T("High", "Grid Viewer");

        public CaptionAndImageCellContent Model => _model;

        public bool IsEditable => false;

        public bool IsHideable => true;

        public string ReadCaption => Caption;

        public bool CaptionRequiresRefresh => false;

        public int CaptionRefreshInterval => 0;

        /// <summary>
        /// Writes go straight to the model, and the notice is raised only when the value actually
        /// changes.
        /// </summary>
        public string AudioDescription
        {
            get => Model.AudioDescription;
            set
            {
                if (Model.AudioDescription == value)
                    return;

                Model.AudioDescription = value;

                NotifyOfPropertyChange(nameof(AudioDescription));
            }
        }

        /// <summary>
        /// The image is the view model itself, and the thumbnail object is that same instance.
        /// </summary>
        public object Image => this;
        public object ThumbnailObject => Image;

        [DependsOn(nameof(Caption))]
        public bool IsEmpty => string.IsNullOrEmpty(Caption);

        public SetIlluminationModeCaptionContentViewModel(CaptionAndImageCellContent model, AccessPlugIn accessPlugin)
        {
            _model = model;

            _accessPlugin = accessPlugin;
            // With no plug-in there is nothing to subscribe to and no indicators to refresh.
            if (_accessPlugin == null)
                return;

            // The handler is registered together with its add and remove actions, so that the view
            // model can detach it later.
            AddDisposableEventHandler<EventHandler>(
                h => _accessPlugin.IsIrIlluminationChanged += h,
                h => _accessPlugin.IsIrIlluminationChanged -= h,
                (o, args) => UpdateContent());

            // ensure indicators update to initial state
            _accessPlugin.UpdateIlluminationModeIndicators();
        }

        private void UpdateContent()
        {
            NotifyOfPropertyChange(nameof(Symbol));
            NotifyOfPropertyChange(nameof(Caption));
        }
    }
}
