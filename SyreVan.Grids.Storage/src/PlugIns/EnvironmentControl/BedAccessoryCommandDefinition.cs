/*
 * Defines the bed accessory type: its fixed ID and type string, translated singular and plural
 * display names, a default symbol file, and the bed's movement actions. One shared instance is
 * built on the first read of Instance. GetActions is an iterator, so each enumeration creates new
 * action objects, always in the same order: up and down for the whole bed, then for head, knees
 * and feet.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class BedAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static BedAccessoryCommandDefinition _instance;

		/// <summary>
		/// The private constructor leaves this property as the only source of an instance.
		/// </summary>
		public static BedAccessoryCommandDefinition Instance => _instance ?? (_instance = new BedAccessoryCommandDefinition());

		private BedAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.BedAccessory";

		public override string AccessoryType => "bed";

		public override string DisplayName => StringTranslator.T("Bed", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Beds", "Environment Control Accessories");

		protected override string SymbolName => "bed.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.BedUp, "bed-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.BedDown, "bed-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.HeadUp, "bed-head-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.HeadDown, "bed-head-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.KneesUp, "bed-knees-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.KneesDown, "bed-knees-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FeetUp, "bed-feet-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FeetDown, "bed-feet-down.wmf");
		}
	}
}
