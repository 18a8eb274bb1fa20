using SyreVan.Grids.Storage.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services;

// UI code: needed to decouple the editor from the WPF UI / find a more elegant way of dealing
// with alignment icons (WPF path geometry), which need to change depending on the selected cell
// in the editor.
public interface IGridEditorResourceLoader
{
	DataSymbol LoadPictureBrowserIcon();
	DataSymbol LoadPictureEditorIcon();
	DataSymbol LoadRemovePictureIcon();
	object LoadAlignmentIcon(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment);
}
