/*
 * Provides tokens that name what a command list belongs to, plus a hook for refreshing a
 * programmatic caption. The shared static owners are told apart only by reference, and refreshing
 * them does nothing. Owners created for a single non-empty cell pass the refresh on to that cell's
 * view model.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor
{
    public class CommandListOwner
    {
        /// <summary>
        /// The base version does nothing, so a refresh through any of the static owners has no
        /// effect.
        /// </summary>
        public virtual void RefreshProgrammaticCaption()
        {
        }
    }

    public static class CommandListOwners
    {
        private class SingleNonEmptyCellCommandListOwner : CommandListOwner
        {
            private readonly EditableCellViewModel _cell;

            public SingleNonEmptyCellCommandListOwner(EditableCellViewModel cell)
            {
                _cell = cell;
            }

            public override void RefreshProgrammaticCaption()
            {
                _cell.RefreshProgrammaticCaption();
            }
        }

        /// <summary>
        /// These are plain instances with no overridden behaviour; callers distinguish them by
        /// reference.
        /// </summary>
        public static readonly CommandListOwner SingleEmptyCell = new CommandListOwner();
        public static readonly CommandListOwner MultipleEmptyCells = new CommandListOwner();
        public static readonly CommandListOwner AutoContentCell = new CommandListOwner();
        public static readonly CommandListOwner Grid = new CommandListOwner();
        public static readonly CommandListOwner Switch = new CommandListOwner();
        public static readonly CommandListOwner AccessibleButtons = new CommandListOwner();
        public static readonly CommandListOwner AccessorySettings = new CommandListOwner();
        public static readonly CommandListOwner TransmitterSettings = new CommandListOwner();
        public static readonly CommandListOwner AutoRepeatCommand = new CommandListOwner();
        public static readonly CommandListOwner AccessibleMessageBoxCommand = new CommandListOwner();

        /// <summary>
        /// Returns a new owner on every call, so two owners made for the same cell are different
        /// references.
        /// </summary>
        public static CommandListOwner CreateSingleNonEmptyCellCommandListOwner(EditableCellViewModel cell)
        {
            return new SingleNonEmptyCellCommandListOwner(cell);
        }
    }
}
