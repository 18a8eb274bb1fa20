/*
 * States a battleships sea cell can be in.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;

public enum SeaCellState
{
    Unexplored = 0,
    Miss = 1,
    Hit = 2,
    HitNotFound = 3,
    MissNotFound = 4,
    /// <summary>
    /// Aliases: Flesh shares MissNotFound's value (4) and SunkShip shares HitNotFound's (3).
    /// </summary>
    Flesh = MissNotFound, SunkShip = HitNotFound
}
