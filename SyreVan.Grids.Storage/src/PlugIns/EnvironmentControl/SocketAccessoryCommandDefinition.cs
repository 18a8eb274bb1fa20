/*
 * Defines the socket accessory type with its ID, type string, translated names, default symbol and
 * three actions: on, off and toggle. The single instance is created on first access to Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class SocketAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static SocketAccessoryCommandDefinition _instance;

		public static SocketAccessoryCommandDefinition Instance => _instance ?? (_instance = new SocketAccessoryCommandDefinition());

		private SocketAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.SocketAccessory";

		public override string AccessoryType => "socket";

		public override string DisplayName => StringTranslator.T("Socket", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Sockets", "Environment Control Accessories");

		protected override string SymbolName => "plug.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.On, "plug.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Off, "plug-off.wmf");
			// Toggle shows plug.wmf, the same file as On and SymbolName; only Off has its own
			// plug-off symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Toggle, "plug.wmf");
		}
	}
}
