/*
 * A queue entry that carries the transmitter Command to send, with its display name and image held
 * by the base QueueItemViewModel. The command cannot be changed after construction.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class TransmitterCommandQueueItemViewModel : QueueItemViewModel
    {
        #region Constructors
        public TransmitterCommandQueueItemViewModel(Command command, string name, ISymbol image)
            : base(name, image)

        {
            Command = command;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        public Command Command { get; private set; }
        #endregion
    }
}
