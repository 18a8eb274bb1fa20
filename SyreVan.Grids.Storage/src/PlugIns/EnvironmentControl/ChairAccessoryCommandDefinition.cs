/*
 * Defines the chair accessory type: ID, type string, translated singular and plural names, a
 * default symbol and ten positioning actions. Instance creates the one object on first use.
 * GetActions yields up/down pairs for head, back, seat, knees and feet, in that order, and builds
 * new action objects on each enumeration.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class ChairAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static ChairAccessoryCommandDefinition _instance;

		public static ChairAccessoryCommandDefinition Instance => _instance ?? (_instance = new ChairAccessoryCommandDefinition());

		private ChairAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.ChairAccessory";

		public override string AccessoryType => "chair";

		public override string DisplayName => StringTranslator.T("Chair", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Chairs", "Environment Control Accessories");

		protected override string SymbolName => "chair.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			// HeadUp, HeadDown, KneesUp, KneesDown, FeetUp and FeetDown are the same
			// AccessoryAction values the bed uses, but here they carry chair-specific symbol
			// files.
			yield return new AccessoryDefinitionAction(AccessoryAction.HeadUp, "chair-head-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.HeadDown, "chair-head-down.wmf");
			// The back pair is shown with tilt symbols.
			yield return new AccessoryDefinitionAction(AccessoryAction.BackUp, "chair-tilt-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.BackDown, "chair-tilt-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.SeatUp, "chair-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.SeatDown, "chair-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.KneesUp, "chair-knees-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.KneesDown, "chair-knees-down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FeetUp, "chair-feet-up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FeetDown, "chair-feet-down.wmf");
		}
	}
}
