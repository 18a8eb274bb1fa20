/*
 * Lays out a grid as a minesweeper board and recolours its sea cells to match their state.
 * PopulateGrid grows the grid to at least five columns and four rows. It puts the command cells
 * and the mine counter down column 0 and fills every other column with MineSweeperSea auto-content
 * cells. The plug-in maps board space (x, y) to grid cell (x + 1, y) and calls UpdateCellStyle on
 * that cell when the space's visibility changes.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

using System.Linq;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols;

internal static class MineSweeperGridFactoryHelperGenerationManager
{
    internal static void PopulateGrid( MineSweeperPlugIn plugIn, GridViewModel grid )
    {
        // New columns go in before index 1, so column 0 stays first and keeps the command cells.
        while( grid.ColumnDefinitions.Count() < 5 )
        {
            grid.ColumnDefinitions.Add( new() );
            grid.Cells.InsertColumn( 1, InsertRowColumnPosition.Before );
        }

        while( grid.RowDefinitions.Count() < 4 )
        {
            grid.RowDefinitions.Add( new() );
            grid.Cells.InsertRow( 1, InsertRowColumnPosition.Before );
        }

        // Spans are reset to 1 so that each grid position holds its own cell, one per board space.
        foreach( var c in grid.Cells )
        {
            c.ColumnSpan = 1;
            c.RowSpan = 1;
        }

        grid.Cells.AddMissingCells();

        // Column 0, rows 0 to 3, holds jump back, toggle flag, the mine counter and new game, all
        // in scan block 1. The sea cells are in block 2.
        grid.Cells[0, 0].Content = CreateCellContent( JumpBackCommandDefinition.Instance, new( grid.GridSet.GridSetStyles.GetBuiltInStyle( CommandCategories.InteractiveLearning ), new() ) );
        grid.Cells[0, 0].ScanBlock = 1;
        grid.Cells[0, 1].Content = CreateCellContent( ToggleFlagCommandDefinition.Instance, new( grid.GridSet.GridSetStyles.GetBuiltInStyle( CommandCategories.InteractiveLearning ), new() ) );
        grid.Cells[0, 1].ScanBlock = 1;
        // The counter is built by the definition's first live cell type from the plug-in and a
        // model captioned Mines.
        grid.Cells[0, 2].Content = plugIn.Definition.LiveCellTypes.FirstOrDefault()!.ViewModelFabricator( plugIn, new()
        {
            Language = grid.Language,
            Model = new CellContentModel()
            {
                CaptionAndImage = new( "Mines", "Mines" )
            },
            Style = new( grid.GridSet.GridSetStyles.GetBuiltInStyle( CommandCategories.InteractiveLearning ), new() ),
            Commands = new CellFixedCommandsContentViewModel(),
            TextProcessor = grid.GridSet.TextProcessor
        } );
        grid.Cells[0, 2].ScanBlock = 1;
        grid.Cells[0, 3].Content = CreateCellContent( NewGameCommandDefinition.Instance, new( grid.GridSet.GridSetStyles.GetBuiltInStyle( CommandCategories.InteractiveLearning ), new() ) );
        grid.Cells[0, 3].ScanBlock = 1;

        // Every row of columns 1 onward becomes a sea cell. The minimum 5 by 4 grid gives 4 by 4 =
        // 16 of them, which matches the board the plug-in sizes from ColumnCount - 1.
        for( var y = 0; y < grid.Cells.RowCount; y++ )
        {
            for( var x = 1; x < grid.Cells.ColumnCount; x++ )
            {
                grid.Cells[x, y].Content = CreateAutoContent(
                    grid.Model.Grid,
                    new( grid.GridSet.GridSetStyles.GetBuiltInStyle( "Auto content" ),
                    new()
                    {
                        BackColour = CommandColors.Mariner,
                        BackgroundShape = CellBackgroundShape.RoundedRectangle,
                        FontColour = CommandColors.WhiteSmoke
                    } ) );
                grid.Cells[x, y].ScanBlock = 2;
            }
        }
    }

    /// <summary>
    /// Flagged cells and revealed mines share the Valencia background, so both stand out from the
    /// Mariner sea. Hidden cells also dim their text. Any other visibility leaves the style
    /// unchanged.
    /// </summary>
    internal static void UpdateCellStyle( CellViewModelBase cell, SeaSpace seaSpace )
    {
        switch( seaSpace.Visibility )
        {
            case Visibility.Hidden:
                ( cell ).Content.StyleContent!.BackgroundColor = CommandColors.Mariner;
                ( cell ).Content.StyleContent!.FontColor = CommandColors.Chambray;
                return;

            case Visibility.Flagged:
                ( cell ).Content.StyleContent!.BackgroundColor = CommandColors.Valencia;
                ( cell ).Content.StyleContent!.FontColor = CommandColors.WhiteSmoke;
                return;

            case Visibility.Revealed:
                ( cell ).Content.StyleContent!.BackgroundColor = seaSpace.IsMine ? CommandColors.Valencia : CommandColors.Mariner;
                ( cell ).Content.StyleContent!.FontColor = CommandColors.WhiteSmoke;
                return;
        }
    }

    /// <summary>
    /// The MineSweeperSea type name ties this cell to the plug-in's auto-content source. Its
    /// commands come from the grid's unfiltered auto-content commands.
    /// </summary>
    private static CellContentViewModel CreateAutoContent( Grid grid, CellStyleContentViewModel style )
    {
        var contentStyling = new CellAutoContentCaptionAndImageContentViewModel( true );

        return new CellContentViewModel(
            CellType.AutoContent,
            "MineSweeperSea",
            null,
            contentStyling,
            style,
            new AutoContentCellCommandsContentViewModel(
                grid.GetUnfilteredAutoContentCommands(),
                "MineSweeperSea"
            ),
            null
        );
    }

    /// <summary>
    /// Builds a normal command cell captioned from the definition and showing its first symbol, if
    /// there is one.
    /// </summary>
    private static CellContentViewModel CreateCellContent( CommandDefinition definition, CellStyleContentViewModel style )
        => new(
            CellType.Normal,
            null,
            null,
            new CellEditableCaptionAndImageContentViewModel( new() )
            {
                Caption = definition.CellCaption,
                ImageSymbol = definition.GetSymbols().FirstOrDefault()
            },
            style,
            new CellEditableCommandsContentViewModel( new Command( definition ) ), null );
}
