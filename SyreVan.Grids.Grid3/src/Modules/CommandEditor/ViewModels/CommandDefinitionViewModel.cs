/*
 * Presents a command definition as a command sidebar entry. Names, descriptions, requirement,
 * category and symbols are read from the definition on each access, and symbols are chosen for the
 * language given at construction. SortOrder is the only state this view model can change.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
	public class CommandDefinitionViewModel : ViewModelBase, ICommandSidebarDefinitionViewModel
	{
		#region Fields

		private readonly CommandDefinition _commandDefinition;
		private readonly string _language;
		private int _sortOrder;

		#endregion

		#region Properties

		public string Name => _commandDefinition.DisplayName;

		public string CellCaption => _commandDefinition.CellCaption;

		public string Description => _commandDefinition.DisplayDescription;

		public string ShortDescription => _commandDefinition.DisplayShortDescription;

		public CommandRequirement Requirement => _commandDefinition.Requirement;

		public CommandCategoryViewModel Category => CommandCategoryViewModel.GetViewModel(_commandDefinition.Category);

		/// <summary>
		/// Images is empty unless the definition suggests symbols for the cell picture. Image, by
		/// contrast, always takes the first symbol for the language, or null when there is none.
		/// </summary>
		public IEnumerable<ISymbol> Images => _commandDefinition.SuggestSymbolsForCellPicture
			? _commandDefinition.GetSymbols(_language)
			: new ISymbol[0];

		public ISymbol Image => _commandDefinition.GetSymbols(_language).FirstOrDefault();

		public int SortOrder
		{
			get => _sortOrder;
			set
			{
				// Assigning the current value again returns early, so no change notification is
				// raised.
				if (_sortOrder == value)
					return;
				_sortOrder = value;
				NotifyOfPropertyChange(nameof(SortOrder));
			}
		}

		#endregion

		#region Constructors

		public CommandDefinitionViewModel(CommandDefinition commandDefinition, string language)
		{
			_commandDefinition = commandDefinition;
			_language = language;
		}

		#endregion
	}
}
