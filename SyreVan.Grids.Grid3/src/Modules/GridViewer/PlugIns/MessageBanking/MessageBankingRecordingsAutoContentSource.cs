/*
 * Lists the message bank recordings of one category as auto-content cells, and turns a chosen
 * recording cell into a command that inserts its transcript as text. The constructor loads the
 * empty category straight away. SetItems can be called again later to replace the cached list,
 * which raises the content-changed notification. GetItems returns that cached list without a
 * last-page item, and GetCommands yields a command only for recording cell content.
 */
using SyreVan.Displays;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MessageBanking;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.Commands;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Localization;
using SyreVan.Symbols;
using SyreVan.Text.MessageBanking;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking
{
	/// <summary>
	/// Implements an auto-content source that obtains and injects message banking recordings.
	/// </summary>
	internal class MessageBankingRecordingsAutoContentSource : MessageBankingAutoContentSource
	{
		#region Fields

		private readonly IGridViewer _gridViewer;
		#endregion

		#region Methods

		/// <summary>
		/// Builds placeholder content from the index alone. For example, index 3 fills the
		/// placeholder of the translated "Message {0}" pattern with 3, shown with a recording
		/// symbol.
		/// </summary>
		public static CellContentBase CreateSampleContent(int index)
		{
			return new CellContent(string.Format(StringTranslator.T("Message {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]file_recording.wmf"));
		}

		#endregion
		#region Construction

		/// <summary>
		/// Starts empty so that GetItems has a sequence to return even before SetItems runs.
		/// </summary>
		private IEnumerable<CellContentBase> _items = Enumerable.Empty<CellContentBase>();

		public MessageBankingRecordingsAutoContentSource(IGridViewer gridViewer, IMessageBankRepository messageBankRepository)
		{
			_gridViewer = gridViewer;
			SetItems(messageBankRepository, string.Empty, true);
		}

		#endregion
		#region Methods

		public override void SetItems(IMessageBankRepository messageBankRepository, string category, bool goToFirstPage)
		{
			// Recordings that share a transcript collapse to the first one found, so two
			// recordings of "hello" give one cell. The label is shown when it is non-empty, and
			// the transcript otherwise. ToList fixes the result so later reads do not query the
			// repository again.
			_items = messageBankRepository.FindRecordingsByCategory(category).GroupBy(
				t => t.Transcript).Select(
				g => g.First()).Select(
				r => new MessageBankingRecordingCellContent(string.IsNullOrEmpty(r.Label) ? r.Transcript : r.Label, r.Transcript, _gridViewer.GridSet)).ToList();
			RaiseAutoContentChanged(goToFirstPage, true);
		}

		public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
		{
			// this data source has no last-page item
			optionalLastPageItem = null;

			return _items;
		}

		public override AutoContentInfoDefinitionBase CellInfo => MessageBankingRecordingsAutoContentCellInfo.Instance;

		public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
		{
			// return a single command to insert the transcript in the output text
			if (cellContent is MessageBankingRecordingCellContent content)
			{
				// insert message banking text in the output text box
				var document = TextUtility.CreateDocument(content.Transcript, _gridViewer.GridSet.TextProcessor);
				// The transcript becomes a document through the grid set's text processor and gets
				// a trailing space before it is stored as the command's text.
				var command = new Command(InsertTextCommandDefinition.Instance);
				GrammarCommandDefinition.SetText(command.Parameters, TextUtility.AddTrailingSpace(document));
				yield return command;
			}
		}

		#endregion
	}
}
