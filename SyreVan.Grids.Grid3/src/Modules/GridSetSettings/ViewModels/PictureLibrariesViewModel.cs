/*
 * Edits the ordered list of picture library keys that a grid set searches for symbols. The
 * Libraries collection is filled from the current keys, and it is given a factory that lists the
 * libraries the user may still add. Every change to the collection (add, remove or reorder)
 * replaces the whole key list through an undoable action on the editing context. The addable
 * libraries come from the picture search sources of the editing locale, or of the UI locale when
 * no editing locale is set. Built-in libraries, My pictures, Symoji and libraries already in the
 * list are filtered out.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels
{
    public class PictureLibrariesViewModel : BrowserTabViewModelBase
    {
        private readonly GridEditingContext _editingContext;
        /// <summary>
        /// This is the settings object read once from the editing context. All key edits and undos
        /// act on this same instance.
        /// </summary>
        private readonly SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings _editingContextSettings;
        /// <summary>
        /// Supplies a locale when the editing context has none. The bool is passed as false in
        /// GetAddableLibraries.
        /// </summary>
        private readonly Func<bool, ILocale> _getUiLocale;

        public override string Name { get { return StringTranslator.T( "Grid set symbols", "Grid Set Settings" ); } }
        public override bool CanScroll { get { return false; } }
        public override bool IsCancelVisible { get { return false; } }

        public string PictureLibraryMyPicturesLabel { get { return StringTranslator.T( "My pictures", "Grid Editor" ); } }
        public string PictureLibraryGrid3Label { get { return PlatformUtility.AppName; } }

        public ObservableCollectionViewModel<GalleryItemViewModel<string>, GalleryItemViewModel<string>> Libraries { get; private set; }

        public PictureLibrariesViewModel(BrowserWindowViewModelBase window, GridEditingContext editingContext
            , Func<bool, ILocale> getUILocale = null
            )
            : base( window )
        {
            _editingContext = editingContext;
            _editingContextSettings = editingContext.Settings;
            // When no delegate is given, the translation service's GetUiLocale is used.
            _getUiLocale = getUILocale ?? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale;

            Libraries = new ObservableCollectionViewModel<GalleryItemViewModel<string>, GalleryItemViewModel<string>>
            (
                _editingContextSettings.PictureSearch.PictureSearchKeys.Select( CreateViewModel ),
                () => GetAddableLibraries()
            );
            // The handler is attached after the collection is filled from the existing keys, so
            // the initial items do not create an edit action.
            Libraries.CollectionChanged += OnLibrariesChanged;
            SelectedItem = new DummySearchResultViewModel();
        }

        private void OnLibrariesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // ToArray runs when the action is built, before the do step, so it captures the keys
            // as they were before the change. Do rewrites the keys from the current Libraries
            // order, and undo restores the snapshot. For example, if the keys are [A, B] and A is
            // removed, do sets [B] and undo restores [A, B].
            _editingContext.DoAction( new SimpleAction<string[]>(
                _editingContextSettings.PictureSearch.PictureSearchKeys.ToArray(),
                () =>
                {
                    _editingContextSettings.PictureSearch.PictureSearchKeys.Clear();
                    _editingContextSettings.PictureSearch.PictureSearchKeys.AddRange( Libraries.Select( l => l.Value ) );
                },
                oldValue =>
                {
                    _editingContextSettings.PictureSearch.PictureSearchKeys.Clear();
                    _editingContextSettings.PictureSearch.PictureSearchKeys.AddRange( oldValue );
                },
                Enumerable.Empty<string>()
            ) );
        }

        private GalleryItemViewModel<string> CreateViewModel(string pictureSearchKey)
        {
            // The raw key is the item's value and is what gets stored. The header is the key
            // translated in the "Symbol Libraries" context.
            return new GalleryItemViewModel<string>( pictureSearchKey, StringTranslator.T( pictureSearchKey, "Symbol Libraries" ) );
        }

        private System.Collections.Generic.IEnumerable<GalleryItemViewModel<string>> GetAddableLibraries()
        {
            // Only picture-library sources are offered. The built-in, My pictures and Symoji
            // checks ignore case, but the check against existing keys uses Contains with no
            // comparer. Sorting happens after Select, so the list is ordered by the translated
            // header.
            return ( ( _editingContext.Locale ?? _getUiLocale( false ) ).PictureSearch.AvailableSources
                .Where( s => s.SourceType == PictureSearchSourceType.PictureLibrary
                    && !GridPictureSources.GridPictureLibraries.Any( l => s.Name.Equals( l, StringComparison.OrdinalIgnoreCase ) )
                    && !s.Name.Equals( KnownPictureLibraryIds.MyPictures, StringComparison.OrdinalIgnoreCase )
                    && !_editingContextSettings.PictureSearch.PictureSearchKeys.Contains( s.Name )
                    && !s.Name.Equals( KnownPictureLibraryIds.Symoji, StringComparison.OrdinalIgnoreCase )
                )
                .Select( s => CreateViewModel( s.Name ) )
            )
            .OrderBy( s => s.Header );
        }
    }
}
