/*
 * Defines the blind accessory type with its ID, type string, translated names, default symbol and
 * nine actions. The one instance is created lazily through Instance, and GetActions yields new
 * action objects on each enumeration, always in the listed order.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class BlindAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static BlindAccessoryCommandDefinition _instance;

		public static BlindAccessoryCommandDefinition Instance => _instance ?? (_instance = new BlindAccessoryCommandDefinition());

		private BlindAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.BlindAccessory";

		public override string AccessoryType => "blind";

		public override string DisplayName => StringTranslator.T("Blind", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Blinds", "Environment Control Accessories");

		/// <summary>
		/// This is the same file as the Open action's symbol, so the default picture is the open
		/// blind.
		/// </summary>
		protected override string SymbolName => "blind_open.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Open, "blind_open.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Close, "blind_close.wmf");
			// Two rotate directions come before four fixed rotation values, 0, 90, 45 and 315,
			// each paired with a line symbol. Stop is yielded last with cross.wmf, the same symbol
			// the curtain and door Stop actions use.
			yield return new AccessoryDefinitionAction(AccessoryAction.RotateUp, "rotate_clockwise.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.RotateDown, "rotate_anticlockwise.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rotate0, "line_vertical.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rotate90, "line_horizontal.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rotate45, "line_diagonal_1.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rotate315, "line_diagonal_2.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "cross.wmf");
		}
	}
}
