/*
 * Defines the curtain accessory type with its ID, type string, translated names, default symbol,
 * and three actions yielded in order: open, close and stop. The single instance is created lazily
 * through Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class CurtainAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static CurtainAccessoryCommandDefinition _instance;

		public static CurtainAccessoryCommandDefinition Instance => _instance ?? (_instance = new CurtainAccessoryCommandDefinition());

		private CurtainAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.CurtainAccessory";

		public override string AccessoryType => "curtain";

		public override string DisplayName => StringTranslator.T("Curtain", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Curtains", "Environment Control Accessories");

		protected override string SymbolName => "curtain.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Open, "curtain_open.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Close, "curtain_close.wmf");
			// Stop uses cross.wmf, which the blind and door Stop actions also use, rather than a
			// curtain-specific symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "cross.wmf");
		}
	}
}
