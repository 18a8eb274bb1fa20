/*
 * Defines the relay accessory type with its ID, type string, translated names, default symbol and
 * four actions: on, off, toggle and timer. The single instance is created lazily through Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class RelayAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static RelayAccessoryCommandDefinition _instance;

		public static RelayAccessoryCommandDefinition Instance => _instance ?? (_instance = new RelayAccessoryCommandDefinition());

		private RelayAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.RelayAccessory";

		public override string AccessoryType => "relay";

		public override string DisplayName => StringTranslator.T("Relay", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Relays", "Environment Control Accessories");

		/// <summary>
		/// The default symbol is the off switch image, the same file the Off and Toggle actions use
		/// below; only On uses switch_on_2.wmf.
		/// </summary>
		protected override string SymbolName => "switch_off_1.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.On, "switch_on_2.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Off, "switch_off_1.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Toggle, "switch_off_1.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Timer, "timer.wmf");
		}
	}
}
