/*
 * An index cell that remembers the page it jumps to. It gives one select-index command, which
 * carries the auto content type and that page. The command handler reads these to move the
 * matching paginators.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
	public class SelectIndexCellContent : AutoContentNavigatorCellContent
	{
		private readonly int _page;

		public int Page
		{
			get { return _page; }
		}

		public SelectIndexCellContent(string caption, int page)
			: base(caption, null)
		{
			_page = page;
		}

		public override IEnumerable<Command> GetCommands(string autoContentType)
		{
			var command = new Command(SelectIndexCommandDefinition.Instance);
			AutoContentPageCommandDefinitionBase.SetAutoContentType(command.Parameters, autoContentType);
			SelectIndexCommandDefinition.SetPage(command.Parameters, _page);
			yield return command;
		}
	}
}
