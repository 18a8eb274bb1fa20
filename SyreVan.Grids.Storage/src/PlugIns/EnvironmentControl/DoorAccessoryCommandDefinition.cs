/*
 * Defines the door accessory type with its ID, type string, translated names, default symbol and
 * three actions, open, close and stop, yielded in that order. The one instance is made on the
 * first read of Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class DoorAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static DoorAccessoryCommandDefinition _instance;

		public static DoorAccessoryCommandDefinition Instance => _instance ?? (_instance = new DoorAccessoryCommandDefinition());

		private DoorAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.DoorAccessory";

		public override string AccessoryType => "door";

		public override string DisplayName => StringTranslator.T("Door", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Doors", "Environment Control Accessories");

		protected override string SymbolName => "door.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Open, "door_open_1.wmf");
			// Close reuses door.wmf, the same file as SymbolName, so the closed door is also the
			// default picture.
			yield return new AccessoryDefinitionAction(AccessoryAction.Close, "door.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "cross.wmf");
		}
	}
}
