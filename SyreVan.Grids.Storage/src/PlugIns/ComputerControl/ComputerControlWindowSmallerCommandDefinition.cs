/*
 * Describes the parameterless command that makes the Grid window smaller; it needs a computer
 * control grid, may auto-repeat, and runs as a synchronous, single-activation, non-blocking
 * command.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class ComputerControlWindowSmallerCommandDefinition: CommandDefinition
	{
		private static ComputerControlWindowSmallerCommandDefinition _instance;
		public static ComputerControlWindowSmallerCommandDefinition Instance => _instance ??= new ComputerControlWindowSmallerCommandDefinition();

		private ComputerControlWindowSmallerCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.ComputerControlWindowSmaller";
		public override string DisplayName => "Grid smaller".T("Computer Control");
		/// <summary>
		/// Returns the full description, so the short and full texts are always identical and only
		/// DisplayDescription needs changing.
		/// </summary>
		public override string DisplayShortDescription => DisplayDescription;
		public override string DisplayDescription => "Reduce the size of the Grid window.".T("Computer Control Descriptions");
		public override bool IsValidAutoRepeatCommand => true;
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlGridWindow;

		/// <summary>
		/// Yields the same symbol file for every language, since the argument is not read.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "grid_window_small.wmf";
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
		
	}
}
