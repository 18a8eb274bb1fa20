/*
 * Wraps a grid cell, or a bare caption and symbol, as a fixed 80 by 80 tile for the Find Word
 * window. Both constructors end in the main one. The main constructor builds a fresh
 * CellContentViewModel from the given content or from the cell's auto content. It then creates a
 * standalone cell view model at 0,0 that uses that same content. Visibility changes go both to
 * that cached cell and to the wrapped cell.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Style;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Symbols;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels
{
    public class FindWordCellViewModel : ViewModelBase
    {
        #region Size Properties

        public int CellHeight => 80;
        public int CellWidth => 80;

        #endregion

        public GridViewModel ParentGrid { get; }
        public Lazy<GridViewModel> JumpToGrid { get; }
        public CellViewModel Cell { get; }

        private CellVisibility _cellVisibility;
        public CellVisibility CellVisibility
        {
            get => _cellVisibility;
            set
            {
                // AccessOnly is stored as Hidden here and on the cached cell, but the wrapped cell
                // and its model receive the unmapped value.
                _cellVisibility = value == CellVisibility.AccessOnly ? CellVisibility.Hidden : value;
                // The constructor runs this setter before the cached cell exists, hence the null
                // check; it copies the value across once the cell is built.
                if (AutoContentCellCached != null) AutoContentCellCached.CellVisibility = _cellVisibility;
                if (Cell != null)
                {
                    Cell.Model.Visibility = value;
                    Cell.CellVisibility = value;
                }
                NotifyOfPropertyChange(nameof(CellVisibility));
            }
        }
        public CellContentViewModel Content { get; }
        public CellViewModel AutoContentCellCached { get; }

        public Color CellBackgroundColor
        {
            get
            {
                // Any transparency in the background (alpha below 255) makes the tile colour be
                // used instead.
                if (Content.StyleContent.BackgroundColor.A != 255) return Content.StyleContent.TileColor;
                else return Content.StyleContent.BackgroundColor;
            }

        }

        public FindWordCellViewModel(GridViewModel grid, CellViewModel cell,
            ICellCaptionAndImageContentViewModel content = null, CellStyleContentViewModel style = null, Lazy<GridViewModel> jumpToGrid = null)
        {
            // Without explicit content, caption and image come from the cell's auto content; with
            // no cell as well, both end up null.
            if (content != null) 
                Content = CreateNewCellContentViewModel(cell, content, style);
            else 
                Content = CreateNewCellContentViewModel(cell, cell?.AutoContent.CaptionAndImageContent, style);
            Cell = cell;

            CellVisibility = cell == null ? CellVisibility.Visible : cell.CellVisibility;

            // With no target given, the jump target is the parent grid itself.
            JumpToGrid = jumpToGrid ?? new Lazy<GridViewModel>(() => grid);

            ParentGrid = grid;

            AutoContentCellCached = CreateCellViewModel(grid);
            AutoContentCellCached.CellVisibility = CellVisibility;
        }
        private CellContentViewModel CreateNewCellContentViewModel(CellViewModel cell, ICellCaptionAndImageContentViewModel content, CellStyleContentViewModel style)
        {
            // An image that is not an ISymbol becomes a null symbol, a missing style falls back to
            // the cell's auto style, and the command collection starts empty.
            return new CellContentViewModel(CellType.Normal, null, null, 
                CreateContent(content?.Caption, content?.Image as ISymbol), 
                style ?? cell?.AutoContent.StyleContent, new CellEditableCommandsContentViewModel(new CommandCollection()));
        }
        /// <summary>
        /// Given a command category, the tile takes that category's style; otherwise it uses the
        /// style from the cell's auto content.
        /// </summary>
        public FindWordCellViewModel(GridViewModel grid, CellViewModel cell, string caption, ISymbol symbol, CommandCategory commandCategory = null) : this(grid, cell,
            CreateContent(caption, symbol), commandCategory == null ? cell.AutoContent.StyleContent : CreateStyle(commandCategory))
        {
        }
        private static CellEditableCaptionAndImageContentViewModel CreateContent(string caption, ISymbol symbol)
        {
            return new CellEditableCaptionAndImageContentViewModel(new CaptionAndImageCellContent())
            {
                Caption = caption,
                ImageSymbol = symbol
            };
        }
        private static CellStyleContentViewModel CreateStyle(CommandCategory commandCategory)
        {
            // The category is mapped to a style key, and the new cell style is based on that same
            // key.
            var style = new GridSetStyleViewModel(GridSetStyleFactory.CreateStyle(GridSetStyleCollection.GetCategoryStyleKey(commandCategory)));
            return new CellStyleContentViewModel(style, new StyleCellContent { BasedOnStyle = style.Key });
        }
        /// <summary>
        /// The new cell sits at 0,0 and is built over Content, so it renders the same content
        /// object as the tile.
        /// </summary>
        private CellViewModel CreateCellViewModel(GridViewModel parentGrid)
        {
            var cell = new Cell
            {
                X = 0,
                Y = 0
            };

            return new CellViewModel(parentGrid, cell, Content);
        }
    }
}
