/*
 * The icons of the program's screens, which are WPF resources that the repository does not hold and the headless
 * program does not draw: an icon is its name (the key a view would look it up by), and has no picture.
 */
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.App.Headless
{
    public sealed class HeadlessIcons : IIconLoader, IGridEditorResourceLoader, IWindowResourceLoader
    {
        public object LoadIcon(IconName icon) => icon.ToString();

        public ISymbol LoadSymbol(IconName icon) => null;

        public ISymbol LoadLanguageSymbol(string language) => null;

        public DataSymbol LoadPictureBrowserIcon() => null;

        public DataSymbol LoadPictureEditorIcon() => null;

        public DataSymbol LoadRemovePictureIcon() => null;

        public object LoadAlignmentIcon(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment) => $"{verticalAlignment}{horizontalAlignment}";

        public object CreateDefaultNoneImage() => "None";
    }
}
