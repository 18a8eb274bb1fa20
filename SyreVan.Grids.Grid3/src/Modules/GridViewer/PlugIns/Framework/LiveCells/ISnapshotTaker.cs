/*
 * Signals, through an event, that a snapshot was taken.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;

public interface ISnapshotTaker
{
    event EventHandler SnapshotTaken;
}
