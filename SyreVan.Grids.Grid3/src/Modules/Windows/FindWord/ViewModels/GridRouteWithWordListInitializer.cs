using System.Collections.Generic;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels; 
using WordList = SyreVan.Grids.Storage.Grid3.Grids.WordList;

using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

/// <summary>
/// Contains a grid route and a command to update the word list of the route.
/// </summary>
public class GridRouteWithWordListInitializer {

	public List<FindWordCellViewModel> Route { get; set; }
	public Command UpdateWordListCommand { get; set; }

	public GridRouteWithWordListInitializer(List<FindWordCellViewModel> route, Command updateWordListCommand) {
		Route = route;
		UpdateWordListCommand = updateWordListCommand;
	}

	/// <summary>
	/// Returns the word list, based on the current command with its parameters.
	/// </summary>
	public WordList GetWordList() {
		if (UpdateWordListCommand != null) {
			if (UpdateWordListCommand.CommandDefinition == PredictThisCommandDefinition.Instance) {
				return PredictThisCommandDefinition.GetWordList(UpdateWordListCommand.Parameters);
			} else if (UpdateWordListCommand.CommandDefinition == ChangeWordListCommandDefinition.Instance) {
				return ChangeWordListCommandDefinition.GetWordList(UpdateWordListCommand.Parameters);
			}
		}
		return null;
	}

}
