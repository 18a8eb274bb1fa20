/*
 * Defines the telephone accessory type: ID, type string, translated names, default symbol and
 * twenty-seven actions. The single instance is created lazily through Instance. GetActions yields
 * call start and end, then a keypad of digits, star, hash and letters A to F. Volume and mute
 * follow, then secrecy, hands-free, redial and emergency. Each enumeration builds new action
 * objects in this order.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class TelephoneAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static TelephoneAccessoryCommandDefinition _instance;

		public static TelephoneAccessoryCommandDefinition Instance => _instance ?? (_instance = new TelephoneAccessoryCommandDefinition());

		private TelephoneAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.TelephoneAccessory";

		public override string AccessoryType => "telephone";

		public override string DisplayName => StringTranslator.T("Telephone", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Telephones", "Environment Control Accessories");

		/// <summary>
		/// A phone picture is the default symbol, while the call actions use separate phone_up and
		/// phone_down files.
		/// </summary>
		protected override string SymbolName => "phone-1.wmf";
		
		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			// StartCall and EndCall use the same symbols as on the intercom.
			yield return new AccessoryDefinitionAction(AccessoryAction.StartCall, "phone_up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.EndCall, "phone_down.wmf");
			// Every keypad entry passes disableWhenNonSelected as false: digits 1 to 9 then 0,
			// star, hash, and A to F. The call, volume and feature actions leave it at the
			// constructor's default.
			yield return new AccessoryDefinitionAction(AccessoryAction.Number1, "1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number2, "2.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number3, "3.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number4, "4.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number5, "5.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number6, "6.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number7, "7.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number8, "8.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number9, "9.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number0, "0.wmf", disableWhenNonSelected: false);
			// Star uses star-1.wmf, a different file from the set-top box's star.wmf for
			// Favourites.
			yield return new AccessoryDefinitionAction(AccessoryAction.Star, "star-1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Hash, "hash.wmf", disableWhenNonSelected: false);
			// Letters A to F each have their own symbol file.
			yield return new AccessoryDefinitionAction(AccessoryAction.A, "a1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.B, "b1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.C, "c1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.D, "d1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.E, "e1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.F, "f1.wmf", disableWhenNonSelected: false);
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Mute, "speaker_mute.wmf");
			// Secrecy and Redial are built without a symbol file, while HandsFree and Emergency
			// have one.
			yield return new AccessoryDefinitionAction(AccessoryAction.Secrecy);
			yield return new AccessoryDefinitionAction(AccessoryAction.HandsFree, "phone_speaker.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Redial);
			yield return new AccessoryDefinitionAction(AccessoryAction.Emergency, "exclamation.wmf");
		}
	}
}
