/*
 * Describes the Alt toggle, a singleton ToggleCommandDefinition that enables the temporary option
 * and supplies labels for the toggle, temporary, on and off choices plus an indicator description.
 * The advanced keyboard key command's description quotes this command's DisplayName among the
 * commands it ignores.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class ToggleAltCommandDefinition: ToggleCommandDefinition
	{
		private static ToggleAltCommandDefinition _instance;
		public static ToggleAltCommandDefinition Instance => _instance ??= new ToggleAltCommandDefinition();

		private ToggleAltCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.Alt";
		public override string DisplayName => "Alt".T("Computer Control");
		public override string DisplayDescription => "When on, the Alt key will be held whilst typing the next letter.\n\nCells with this command can change colour when Alt is being held.".T("Computer Control Descriptions");
		public override string DisplayShortDescription => "Hold alt when next key is pressed.".T("Computer Control Short Descriptions");
		public override CommandCategory Category => CommandCategories.ComputerControlKeyboard;
		public override string DisplayIndicatorDescription => "Change colour when Alt is on.".T("Computer Control Short Descriptions");
		/// <summary>
		/// Turns on the temporary option, labelled by TemporaryOptionText; the Caps Lock toggle
		/// leaves it at the base value.
		/// </summary>
		protected override bool IncludeTemporaryOption => true;
		public override string ToggleOptionText => "Change".T("Computer Control");
		public override string TemporaryOptionText => "Alt on".T("Computer Control");
		public override string OnOptionText => "Alt lock".T("Computer Control");
		public override string OffOptionText => "Alt off".T("Computer Control");
		/// <summary>
		/// Sorts at 3 among the keyboard commands, just after Control at 2 and before the keyboard
		/// key command at 4.
		/// </summary>
		public override int SortIndex => 3;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "alt.wmf";
		}
	}
}
