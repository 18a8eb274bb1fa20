/*
 * Editing context for grid actions that can also work without a target grid. Locale, text
 * processor and settings come from the constructor or a local default when given, and otherwise
 * from the current target's grid set.
 */
using SyreVan.Grids.Grid3.Framework.EditActions;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
    public class GridEditingContext : EditingContext<IGridViewModel>
    {
        private readonly ILocale _locale;
        private readonly TextProcessor _textProcessor;
        private readonly bool _hadUnsavedChanges;
        private GridSetSettings _settings;

        public IGridViewModel Grid => Target;
        /// <summary>
        /// An explicit locale wins; otherwise it falls back to the target's grid set, and is null
        /// when there is no target.
        /// </summary>
        public ILocale Locale => _locale ?? Target?.GridSet.Locale;
        /// <summary>
        /// Unlike Locale, this fallback has no null guard on Target.
        /// </summary>
        public TextProcessor TextProcessor => _textProcessor ?? Target.GridSet.TextProcessor;

        public GridSetSettings Settings
        {
            get
            {
                if (Target != null)
                {
                    return (Target.GridSet).Settings;
                }
                // Without a target, default settings with default picture search are created once
                // and reused.
                return _settings ??= new()
                {
                    PictureSearch = PictureSearchSettings.CreateDefault()
                };
            }
        }

        public GridEditingContext(Locale locale, TextProcessor textProcessor)
        {
            _locale = locale;
            _textProcessor = textProcessor;
        }

        public GridEditingContext(bool hadUnsavedChanges = false)
        {
            _hadUnsavedChanges = hadUnsavedChanges;
        }

        /// <summary>
        /// Only the bool constructor sets this; the other constructor leaves it false.
        /// </summary>
        public bool HadUnsavedChanges => _hadUnsavedChanges;
    }
}
