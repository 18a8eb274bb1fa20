/*
 * Builds, on first request, one shared set of user access settings for the grid explorer and
 * returns that same instance on every later request.
 */
namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    using SyreVan.Common;
    using SyreVan.Grids.Storage.Grid3.UserSettings;

    public static class GridExplorerAccessSettings
    {
        private static UserAccessSettings _editingAccessSettings;
        public static UserAccessSettings EditingAccessSettings
        {
            // The null-coalescing assignment creates the settings on the first read and caches
            // them in the field.
            get { return _editingAccessSettings ?? (_editingAccessSettings = CreateEditingAccessSettings()); }
        }

        private static UserAccessSettings CreateEditingAccessSettings()
        {
            // One colour is shared by the pointer and touch highlights, so both access methods
            // mark cells the same way.
            var highlightColour = Color.FromArgb(200, 150, 150, 150);
            return new UserAccessSettings
            {
                AccessMethods =
                {
                    new PointerAccessMethod { IsEnabled = true, HighlightColour = highlightColour, HighlightStyle = CellHighlightStyles.RectWide },
                    new TouchAccessMethod { IsEnabled = true, HighlightColour = highlightColour }
                },
                SwitchSettings =
                {
                    AccessibleButtonConfig = { IsTouchAccessEnabled = false }
                }
            };
        }
    }
}
