/*
 * Describes the window accessory, with its type key, translated names, symbol and three actions:
 * open, close and stop. It is a single shared instance, like the television accessory.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	public class WindowAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{

		/// <summary>
		/// One instance, built on first access through Instance.
		/// </summary>
		private static WindowAccessoryCommandDefinition _instance;
		public static WindowAccessoryCommandDefinition Instance =>
			_instance ??= new WindowAccessoryCommandDefinition();

		private WindowAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.WindowAccessory";

		public override string AccessoryType => "window";

		public override string DisplayName => StringTranslator.T("Window", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Windows", "Environment Control Accessories");

		/// <summary>
		/// The same symbol file as the Close action below.
		/// </summary>
		protected override string SymbolName => "blind.wmf";

		/// <summary>
		/// Yields three actions in order: open, close, stop. Each has a symbol and the flag set to
		/// true.
		/// </summary>
		protected override IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Open, "window-open.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Close, "blind.wmf", true);
			// Reuses AccessoryAction.Stop, also used by the television, but with the cross symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "cross.wmf", true);
		}
	}

}
