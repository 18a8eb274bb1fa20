using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Localization;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.TextPlugin;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MessageBanking;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.Commands;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.TextEditor.Commands;
using SyreVan.Localization;
using SyreVan.MessageBanking;
using SyreVan.Symbols;
using SyreVan.Text.MessageBanking;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking
{
	/// <summary>
	/// Implements a plug-in that supports message banking.
	/// </summary>
	public class MessageBankingPlugInDefinition : PlugInDefinitionBase<MessageBankingPlugIn>
    {
        #region Properties

        /// <summary>
        /// Gets this plug-in's unique identifier.
        /// </summary>
        /// <value>This plug-in's unique identifier.</value>
        public override string ID => "MessageBanking";

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBankingPlugInDefinition"/> class.
		/// </summary>
		public MessageBankingPlugInDefinition()
		{
            // register the auto-content cell info and content source
            RegisterAutoContentCell(MessageBankingCategoriesAutoContentCellInfo.Instance, MessageBankingCategoriesAutoContentSource.CreateSampleContent);
            RegisterAutoContentCell(MessageBankingRecordingsAutoContentCellInfo.Instance, MessageBankingRecordingsAutoContentSource.CreateSampleContent);

            // assign the command handler for the plug-in
            CommandHandler = new MessageBankingCommandHandler(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new instance of <see cref="MessageBankingPlugIn"/>.
        /// </summary>
        /// <param name="gridViewer">The grid viewer instance containing the plug-in instance.</param>
        /// <param name="plugInState">The overall execution state of the plug-in.</param>
        /// <returns>A <see cref="MessageBankingPlugIn"/> instance.</returns>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
		{
			return new MessageBankingPlugIn(this, gridViewer);
		}

		#endregion
	}
}
