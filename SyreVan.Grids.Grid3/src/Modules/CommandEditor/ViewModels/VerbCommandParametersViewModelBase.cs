/*
 * Base class for the verb command editors. It gives them the Verber of the locale of the grid set
 * being edited, fetched through the command's editing context on each access.
 */
using Verber = SyreVan.Text.TextProcessing.Grammar.Verber;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public abstract class VerbCommandParametersViewModelBase : CommandParametersViewModel
	{
		public VerbCommandParametersViewModelBase(CommandViewModel command)
			: base(command)
		{ }

		protected Verber Verber { get { return Command.EditingContext.GridEditor.GridSet.Locale.Verber; } }
	}
}
