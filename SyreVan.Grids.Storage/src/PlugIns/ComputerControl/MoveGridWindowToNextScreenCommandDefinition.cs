/*
 * Describes a parameterless command that moves the grid window to the next screen; it needs a
 * computer control grid and runs synchronously, once per activation, without blocking.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class MoveGridWindowToNextScreenCommandDefinition: CommandDefinition
	{
		private static MoveGridWindowToNextScreenCommandDefinition _instance;
		public static MoveGridWindowToNextScreenCommandDefinition Instance => _instance ??= new MoveGridWindowToNextScreenCommandDefinition();

		private MoveGridWindowToNextScreenCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.MoveGridWindowToNextScreen";
		public override string DisplayName => "Grid to next screen".T("Computer Control");
		/// <summary>
		/// Unlike the window-smaller command, the short and full descriptions are separate strings,
		/// and the full one adds the note about multiple screens.
		/// </summary>
		public override string DisplayShortDescription => "Move the grid window to the next screen.".T("Computer Control Short Descriptions");
		public override string DisplayDescription => "Move the grid window to the next screen.  This is for computers with more than one screen.".T("Computer Control Descriptions");
		/// <summary>
		/// IsValidAutoRepeatCommand is left at the base value here, whereas the window-smaller
		/// command sets it to true.
		/// </summary>
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlGridWindow;

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "grid_to_screen.wmf";
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
		
	}
}
