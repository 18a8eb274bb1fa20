/*
 * Describes the Control toggle, built the same way as the Alt toggle: a singleton
 * ToggleCommandDefinition with the temporary option enabled and its own labels for the toggle,
 * temporary, on and off choices. Its DisplayName is also quoted in the advanced keyboard key
 * command's description.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class ToggleControlCommandDefinition: ToggleCommandDefinition
	{
		private static ToggleControlCommandDefinition _instance;
		public static ToggleControlCommandDefinition Instance => _instance ??= new ToggleControlCommandDefinition();

		private ToggleControlCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.Control";
		public override string DisplayName => "Control".T("Computer Control");
		public override string DisplayDescription => "When on, the Control key will be held whilst typing the next letter.\n\nCells with this command can change colour when Control is being held.".T("Computer Control Descriptions");
		public override string DisplayShortDescription => "Hold control when the next key is pressed.".T("Computer Control Short Descriptions");
		public override string DisplayIndicatorDescription => "Change colour when Control is on.".T("Computer Control Short Descriptions");
		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		/// <summary>
		/// Enables the temporary option, labelled by TemporaryOptionText below, as the Alt toggle
		/// does.
		/// </summary>
		protected override bool IncludeTemporaryOption => true;
		public override string ToggleOptionText => "Change".T("Computer Control");
		public override string TemporaryOptionText => "Control on".T("Computer Control");
		public override string OnOptionText => "Control lock".T("Computer Control");
		public override string OffOptionText => "Control off".T("Computer Control");
		/// <summary>
		/// Lowest sort index among the keyboard commands shown: Control 2, Alt 3, Keyboard key 4,
		/// Advanced key 6, Set language 9, Next language 10.
		/// </summary>
		public override int SortIndex => 2;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "control.wmf";
		}
	}
}
