/*
 * Builds the preset style for a key. It checks the five fixed built-in keys first, then one key
 * per command category, and gives any other key default colours under that key. Each preset starts
 * from the GridSetStyle constructor and overrides only a few properties. Unset values such as the
 * transparent TileColour, FontSize 16 and the ThemeFont placeholder therefore carry through.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.Grid3.Styles
{
    public static class GridSetStyleFactory
    {
        public static GridSetStyle CreateStyle(string key)
        {
            if (key == GridSetStyleCollection.DefaultStyleKey)
            {
                return CreateDefaultStyle(key);
            }
            if (key == GridSetStyleCollection.WorkspaceStyleKey)
            {
                return CreateWorkspaceStyle();
            }
            if (key == GridSetStyleCollection.AutoContentStyleKey)
            {
                return CreateAutoContentStyle();
            }
            if (key == GridSetStyleCollection.VocabStyleKey)
            {
                return CreateVocabStyle();
            }
            if (key == GridSetStyleCollection.KeyboardStyleKey)
            {
                return CreateKeyboardStyle();
            }
            foreach (var category in CommandCategories.All)
            {
                if (key == GridSetStyleCollection.GetCategoryStyleKey(category))
                {
                    return CreateCategoryStyle(category);
                }
            }
            // Unknown keys, including generated user keys, still get a usable style rather than an
            // error.
            return CreateDefaultStyle(key);
        }

        /// <summary>
        /// Unlike GridSetStyle.CreateDefaultStyle, which keeps the constructor's colours, this sets
        /// white, dark grey and black.
        /// </summary>
        public static GridSetStyle CreateDefaultStyle(string key)
        {
            return new GridSetStyle()
            {
                Key = key,
                BackColour = Colors.White,
                BorderColour = Colors.DarkGray,
                FontColour = Colors.Black
            };
        }

        /// <summary>
        /// No BorderColour is set, so the workspace keeps the constructor's border colour.
        /// </summary>
        public static GridSetStyle CreateWorkspaceStyle()
        {
            return new GridSetStyle()
            {
                Key = GridSetStyleCollection.WorkspaceStyleKey,
                BackColour = Colors.White,
                FontColour = Colors.Black
            };
        }

        public static GridSetStyle CreateVocabStyle()
        {
            return new GridSetStyle()
            {
                Key = GridSetStyleCollection.VocabStyleKey,
                BackColour = Colors.LightGray,
                BorderColour = Colors.DarkGray,
                FontColour = Colors.Black
            };
        }

        public static GridSetStyle CreateAutoContentStyle()
        {
            return new GridSetStyle()
            {
                Key = GridSetStyleCollection.AutoContentStyleKey,
                BackColour = Colors.White,
                BorderColour = Colors.DarkGray,
                FontColour = Colors.Black
            };
        }

        /// <summary>
        /// The border matches the background, and FontSize 36 replaces the constructor's 16.
        /// </summary>
        public static GridSetStyle CreateKeyboardStyle()
        {
            return new GridSetStyle()
            {
                Key = GridSetStyleCollection.KeyboardStyleKey,
                BackColour = Colors.LightGray,
                BorderColour = Colors.LightGray,
                FontColour = Colors.Black,
                FontSize = 36
            };
        }

        /// <summary>
        /// The key comes from GetCategoryStyleKey, so a subcategory coloured like its parent gets
        /// the parent's key. Back and border both use the category colour, with white text.
        /// </summary>
        public static GridSetStyle CreateCategoryStyle(CommandCategory category)
        {
            return new GridSetStyle()
            {
                Key = GridSetStyleCollection.GetCategoryStyleKey(category),
                BackColour = category.DefaultColour,
                BorderColour = category.DefaultColour,
                FontColour = Colors.White
            };
        }
    }
}
