/*
 * Binds the minesweeper plug-in's toggle-flag, sweep and new-game commands to its methods, and
 * runs each one on the calling thread.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;

/// <summary>Command Handler for <see cref="MineSweeperPlugIn"/>.</summary>
public class MineSweeperCommandHandler : PlugInCommandHandlerBase<MineSweeperPlugInDefinition, MineSweeperPlugIn>
{
    /// <summary>Create new <see cref="MineSweeperCommandHandler"/>.</summary>
    /// <param name="definition">Plug-in Definition.</param>
    public MineSweeperCommandHandler( MineSweeperPlugInDefinition definition )
        : base( definition )
    {
        // The toggle action read from the command parameters decides how the flag indicator is
        // nudged.
        AddCommandImplementation( ToggleFlagCommandDefinition.Instance, InvokeOn.CallingThread, ( plugIn, context, parameters ) => plugIn.ToggleFlagEnabled( ToggleCommandDefinition.GetToggleActionType( parameters ) ) );
        AddCommandImplementation( SweepCommandDefinition.Instance, InvokeOn.CallingThread, ( plugIn, context, parameters ) =>
        {
            // X and Y are board coordinates, which sit one column left of the grid cell because
            // grid column 0 holds the command cells.
            var x = SweepCommandDefinition.GetX( parameters );
            var y = SweepCommandDefinition.GetY( parameters );
            plugIn.Sweep( x, y );
        } );

        AddCommandImplementation( NewGameCommandDefinition.Instance, InvokeOn.CallingThread, ( plugIn, context, parameters ) => plugIn.NewGame() );
    }
}
