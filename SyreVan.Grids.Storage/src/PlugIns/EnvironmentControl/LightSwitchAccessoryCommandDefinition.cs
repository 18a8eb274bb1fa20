/*
 * Defines the light switch accessory type with its ID, type string, translated names, default
 * symbol and five actions: on, off, toggle, and dimmer up and down. A single instance is created
 * on first access to Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class LightSwitchAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static LightSwitchAccessoryCommandDefinition _instance;

		public static LightSwitchAccessoryCommandDefinition Instance => _instance ?? (_instance = new LightSwitchAccessoryCommandDefinition());

		private LightSwitchAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.LightSwitchAccessory";

		/// <summary>
		/// Unlike the ID, this type string contains a space.
		/// </summary>
		public override string AccessoryType => "light switch";

		public override string DisplayName => StringTranslator.T("Light switch", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Light switches", "Environment Control Accessories");

		protected override string SymbolName => "light-bulb.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.On, "light-bulb.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Off, "light-bulb-off.wmf");
			// Toggle and On share light-bulb.wmf, which is also SymbolName; the dimmer pair uses
			// the generic add and subtract symbols.
			yield return new AccessoryDefinitionAction(AccessoryAction.Toggle, "light-bulb.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.DimmerUp, "add.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.DimmerDown, "subtract.wmf");
		}
	}
}
