/*
 * Runs a minesweeper game on any grid named minesweeper, ignoring case. OnGridChanged lays out
 * such a grid and sizes the board to its sea cells, then NewGame places mines and counts
 * neighbours. Sweep either toggles a flag or reveals spaces, flooding outward from empty ones, and
 * ends in a win or a loss. Each change restyles grid cell (x + 1, y), refreshes the MineSweeperSea
 * auto content and raises MineCountChanged.
 */
using SyreVan.Grids.Grid3.Framework.Util;
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

using System;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Threading;

/// <summary>Mine Sweeper <see cref="IPlugIn"/>.</summary>
public class MineSweeperPlugIn : PlugInBase
{
    private const string _mineSweeperTriggerName = "minesweeper";

    /// <summary>
    /// Starts as an empty 0 by 0 board, so MineCount and NewGame work on nothing until a
    /// minesweeper grid appears.
    /// </summary>
    private Board<SeaSpace> _board;

    /// <summary>Triggered when mine count changes.</summary>
    public event EventHandler<ValueChangedEventArgs<int>> MineCountChanged;

    /// <summary>Number of mines unclaimed.</summary>
    public int MineCount => _board.Count( s => s.IsMine ) - _board.Count( s => s.Visibility == Visibility.Flagged );

    /// <summary>Enabled state of flag.</summary>
    public IndicatorStatus FlagState
    {
        // The flag mode is held in the grid viewer's indicator for the toggle flag command, so the
        // toggle cell and Sweep share it.
        get => GridViewer.GetIndicatorStatus( ToggleFlagCommandDefinition.Instance );
        set => GridViewer.SetIndicatorStatus( ToggleFlagCommandDefinition.Instance, value );
    }

    /// <summary>Create new <see cref="MineSweeperPlugIn"/>.</summary>
    /// <param name="definition">Definition.</param>
    /// <param name="gridViewer">Grid Viewer.</param>
    public MineSweeperPlugIn( MineSweeperPlugInDefinition definition, GridViewer gridViewer )
        : base( definition, gridViewer )
    {
        _board = new( 0, 0, null );
    }

    internal void NewGame()
    {
        foreach( var s in _board )
        {
            s.IsMine = false;
            s.Visibility = Visibility.Hidden;

            MineSweeperGridFactoryHelperGenerationManager.UpdateCellStyle( GridViewer.Grid.Cells[s.X + 1, s.Y], s );
        }

        // Mines fill 20% of the spaces, truncated: a 16-space board gets (int)3.2 = 3 mines.
        var mineCount = (int)( 0.2 * _board.Count() );
        var random = new Random();

        // Random picks may repeat a space that is already mined, so the loop recounts mines until
        // the target is reached.
        while( _board.Count( s => s.IsMine ) < mineCount )
        {
            var x = random.Next( _board.Columns );
            var y = random.Next( _board.Rows );

            _board[x, y]!.IsMine = true;
        }

        foreach( var space in _board )
        {
            // Counts mines among the spaces within one step in both directions, excluding the
            // space itself, so a corner space has at most 3.
            space.NeighbouringMines = _board.Count( s => ( s != space ) && s.IsMine && ( Math.Abs( s.X - space.X ) <= 1 ) && !( Math.Abs( s.Y - space.Y ) > 1 ) );
        }

        ToggleFlagEnabled( ToggleAction.Off );

        this.GetAutoContentSource( "MineSweeperSea" )!.RaiseAutoContentChanged( false, true );

        // No flags exist yet, so the count sent here equals the number of mines.
        MineCountChanged?.Invoke( this, new( 0, MineCount ) );
    }

    internal void Sweep( int x, int y )
    {
        var space = _board[x, y];

        // Flag mode places or lifts flags instead of sweeping. A temporary mode is spent after one
        // use, while a fixed one stays on.
        if( ( FlagState == IndicatorStatus.Temporary ) || ( FlagState == IndicatorStatus.Fixed ) )
        {
            if( FlagState == IndicatorStatus.Temporary )
            {
                FlagState = IndicatorStatus.Off;
            }

            if( space!.Visibility == Visibility.Flagged )
            {
                space!.Visibility = Visibility.Hidden;
            }
            else if( space!.Visibility == Visibility.Hidden )
            {
                // MineCount is mines minus flags, so flags stop at the mine count. With 3 mines
                // and 3 flags it is 0 and the flag is refused.
                if( MineCount > 0 )
                {
                    space!.Visibility = Visibility.Flagged;
                }
                else
                {
                    SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services.Notification.Enqueue( "You cannot place any more flags!", MineSweeperConstants.Symbols.Flag, CommandColors.Valencia );
                }

            }
        }
        else if( space!.IsMine )
        {
            // If the first sweep hits a mine while every space is hidden, the board is regenerated
            // and the same spot is tried again, until it lands on a safe space.
            if( _board.All( s => s.Visibility == Visibility.Hidden ) )
            {
                NewGame();
                Sweep( x, y );
                // Returning skips the updates below, because the nested Sweep has already done
                // them.
                return;
            }
            else
            {
                RevealAll();
                PlaySoundAsync( "explosion 1.mp3" );
                SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services.Notification.Enqueue( "BOOM! You lose!", MineSweeperConstants.Symbols.Mine, CommandColors.Valencia );
            }
        }
        else
        {
            // A flagged safe space is revealed here too, because only flag mode checks flags.
            RevealSpace( space );

            if( _board.Where( s => !s.IsMine ).All( s => s.Visibility == Visibility.Revealed ) )
            {
                RevealAll();
                PlaySoundAsync( "tada.mp3" );
                SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services.Notification.Enqueue( "Congratulations! You win!", MineSweeperConstants.Symbols.Victory, CommandColors.PersianGreen );
            }
            else
            {
                PlaySoundAsync( "waterdrop.mp3" );
            }
        }

        // Restyles the swept cell, which is how flag changes get shown.
        MineSweeperGridFactoryHelperGenerationManager.UpdateCellStyle( GridViewer.Grid.Cells[x + 1, y], space );

        this.GetAutoContentSource( "MineSweeperSea" )!.RaiseAutoContentChanged( false, true );

        MineCountChanged?.Invoke( this, new( 0, MineCount ) );
    }

    /// <summary>
    /// Flood-fill reveal: a space with no neighbouring mines recurses into all its neighbours.
    /// Those neighbours cannot be mines, so the cascade never reveals one.
    /// </summary>
    private void RevealSpace( SeaSpace space )
    {
        if( space.Visibility == Visibility.Revealed )
        {
            return;
        }

        space.Visibility = Visibility.Revealed;

        MineSweeperGridFactoryHelperGenerationManager.UpdateCellStyle( GridViewer.Grid.Cells[space.X + 1, space.Y], space );

        if( space.NeighbouringMines == 0 )
        {
            foreach( var s in _board.Where( s => ( s != space ) && ( Math.Abs( s.X - space.X ) <= 1 ) && !( Math.Abs( s.Y - space.Y ) > 1 ) ) )
            {
                RevealSpace( s );
            }
        }
    }

    private void RevealAll()
    {
        foreach( var space in _board )
        {
            space.Visibility = Visibility.Revealed;

            MineSweeperGridFactoryHelperGenerationManager.UpdateCellStyle( GridViewer.Grid.Cells[space.X + 1, space.Y], space );
        }
    }

    /// <summary>
    /// Starts a sound without waiting for it. It returns quietly when there is no sound service or
    /// no archive entry.
    /// </summary>
    public static void PlaySoundAsync( string reference )
    {
        var soundLibraryService = ServiceContainer.GlobalInstance.GetServiceOrDefault<ISoundLibraryService>();
        if( soundLibraryService is null )
        {
            return;
        }

        var sound = soundLibraryService.GetSound( reference );
        if( sound.ArchiveEntry is not null )
        {
            var soundPlayer = ServiceProvider.CreateService<ISoundPlayer>();

            soundPlayer.PlaybackStopped += ( s, e ) => soundPlayer.Dispose();

            soundPlayer.PlaySoundAsync( sound.ArchiveEntry.Read, sound.ArchiveEntry.FullName );
        }
    }

    protected override void OnGridChanged( GridChangedEventArgs gridChangedEventArgs )
    {
        if( string.Compare( GridViewer.Grid.Name, _mineSweeperTriggerName, StringComparison.CurrentCultureIgnoreCase ) == 0 )
        {
            if( GridViewer.Grid is GridViewModel grid )
            {
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread( () => MineSweeperGridFactoryHelperGenerationManager.PopulateGrid( this, grid ) );

                // One space per sea cell: every row, and every column except command column 0.
                _board = new( grid.Cells.RowCount, grid.Cells.ColumnCount - 1, ( x, y ) => new( x, y ) );

                NewGame();
            }
        }
    }

    /// <summary>
    /// The source reads the board through a lambda, so it sees the board that later grid changes
    /// put in place. Other auto-content types get null.
    /// </summary>
    protected override AutoContentSource CreateAutoContentSource( string autoContentType )
        => autoContentType switch
        {
            "MineSweeperSea" => new MineSweeperAutoContentSource( () => _board ),
            _ => default!
        };

    public void ToggleFlagEnabled( ToggleAction action )
    {
        ToggleCommandUtility.NudgeToggle( FlagState, state => FlagState = state, action );
    }
}
