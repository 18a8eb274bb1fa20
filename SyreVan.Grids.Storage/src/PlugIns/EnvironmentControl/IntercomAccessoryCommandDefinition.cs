/*
 * Defines the intercom accessory type with its ID, type string, translated names, a keypad default
 * symbol and five actions: start and end call, volume up and down, and door release. The one
 * instance is created lazily through Instance.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class IntercomAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static IntercomAccessoryCommandDefinition _instance;

		public static IntercomAccessoryCommandDefinition Instance => _instance ?? (_instance = new IntercomAccessoryCommandDefinition());

		private IntercomAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.IntercomAccessory";

		public override string AccessoryType => "intercom";

		public override string DisplayName => StringTranslator.T("Intercom", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Intercoms", "Environment Control Accessories");

		protected override string SymbolName => "keypad.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.StartCall, "phone_up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.EndCall, "phone_down.wmf");
			// The volume pair uses the same speaker symbols as the DVD player, set-top box and
			// telephone.
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf");
			// door.wmf is also the door accessory's default symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.DoorRelease, "door.wmf");
		}
	}
}
