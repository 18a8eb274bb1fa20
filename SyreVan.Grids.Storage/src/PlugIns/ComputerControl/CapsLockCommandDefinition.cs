/*
 * Describes the Caps Lock toggle, a singleton that adds on and off option labels and an indicator
 * description to ToggleCommandDefinition. It does not override IncludeTemporaryOption or
 * Requirement, so it keeps the base values, unlike the Alt and Control toggles, which turn the
 * temporary option on.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class CapsLockCommandDefinition: ToggleCommandDefinition
	{
		private static CapsLockCommandDefinition _instance;
		public static CapsLockCommandDefinition Instance => _instance ??= new CapsLockCommandDefinition();

		private CapsLockCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.CapsLock";
		public override string DisplayName => "Caps Lock".T("Computer Control");
		public override string DisplayDescription => "Turn Caps Lock on or off.\n\nCells with this command can change colour when Caps Lock is active.".T("Computer Control Descriptions");
		public override string DisplayShortDescription => "Turn Caps Lock on or off.".T("Computer Control Short Descriptions");
		public override string DisplayIndicatorDescription => "Change colour when caps lock is on.".T("Computer Control Short Descriptions");
		public override string OnOptionText => "Caps Lock on".T("Computer Control");
		public override string OffOptionText => "Caps Lock off".T("Computer Control");
		/// <summary>
		/// Filed under workspace actions rather than the computer control keyboard category used by
		/// the Alt and Control toggles.
		/// </summary>
		public override CommandCategory Category => CommandCategories.WorkspaceActions;
		public override int SortIndex => 9;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;			
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "capslock.wmf";
		}
	}
}
