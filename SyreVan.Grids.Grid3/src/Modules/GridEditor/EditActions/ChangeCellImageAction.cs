/*
 * Swaps the image on a cell's content through InsertTextCommandHelper.SetImage. It captures the
 * current ImageSymbol in the constructor, and execute and undo both pass the same symbolise flag.
 */
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeCellImageAction : GridEditAction
    {
        private readonly CellContentViewModel _content;
        private readonly ISymbol _originalImage;
        private readonly ISymbol _image;
        private readonly bool _symbolise;

        public ChangeCellImageAction(CellContentViewModel content, ISymbol image, bool symbolise)
        {
            _content = content;
            // The cast throws InvalidCastException if the caption-and-image content does not
            // implement ICellEditableImageContentViewModel.
            _originalImage = ((ICellEditableImageContentViewModel)content.CaptionAndImageContent).ImageSymbol;
            _image = image;
            _symbolise = symbolise;
        }

        protected override void OnExecute()
        {
            InsertTextCommandHelper.SetImage(_content, _image, _symbolise);
        }

        protected override void OnUndo()
        {
            InsertTextCommandHelper.SetImage(_content, _originalImage, _symbolise);
        }

        /// <summary>
        /// Uses ContentEquals as the comparison inside NullableComparer.AreEqual rather than
        /// reference equality, so two distinct symbols with equal content count as no change.
        /// </summary>
        public override bool IsEffective => !NullableComparer.AreEqual(_originalImage, _image, (a, b) => a.ContentEquals(b));
    }
}
