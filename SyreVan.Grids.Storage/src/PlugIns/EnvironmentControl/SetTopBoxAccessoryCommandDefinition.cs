/*
 * Defines the set-top box accessory type: ID, type string, translated names, default symbol and
 * forty-six remote-control actions. The one instance is made on first access to Instance.
 * GetActions yields power, the ten number keys, four colour keys, and channel and volume controls.
 * These are followed by menu and navigation keys, playback and track controls, and a closing group
 * of service keys that ends with Display and Settings. Each enumeration creates new action
 * objects.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class SetTopBoxAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static SetTopBoxAccessoryCommandDefinition _instance;

		/// <summary>
		/// Created once on first read; with the constructor private, this is the only route to an
		/// instance.
		/// </summary>
		public static SetTopBoxAccessoryCommandDefinition Instance => _instance ?? (_instance = new SetTopBoxAccessoryCommandDefinition());

		private SetTopBoxAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.SetTopBoxAccessory";

		/// <summary>
		/// The type string contains a space and a hyphen, while the ID runs the words together.
		/// </summary>
		public override string AccessoryType => "set-top box";

		public override string DisplayName => StringTranslator.T("Set-top box", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("Set-top boxes", "Environment Control Accessories");

		protected override string SymbolName => "tv-box.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Power, "shutdown.wmf");
			// The number keys pass disableWhenNonSelected as false; every other action here leaves
			// it at the constructor's default. The order is 1 to 9, then 0.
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
			// Four colour keys, each with a matching dot symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Red, "dot-red.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Green, "dot-green.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Yellow, "dot-yellow.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Blue, "dot-blue.wmf");
			// Channel up and down reuse add.wmf and subtract.wmf, the files the light switch uses
			// for its dimmer.
			yield return new AccessoryDefinitionAction(AccessoryAction.ChannelUp, "add.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.ChannelDown, "subtract.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Mute, "speaker_mute.wmf");
			// Menu is built without a symbol file, as are Info, Guide, Teletext, BoxOffice, Live,
			// LastChannel, Subtitle, PvrVcrMode, Display and Settings further down.
			yield return new AccessoryDefinitionAction(AccessoryAction.Menu);
			yield return new AccessoryDefinitionAction(AccessoryAction.Ok, "enter.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Exit, "go-back.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Up, "arrow_up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Down, "arrow_down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Left, "arrow_left.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Right, "arrow_right.wmf");
			// Playback and track controls use the same symbol files as the DVD player's.
			yield return new AccessoryDefinitionAction(AccessoryAction.Play, "play.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Pause, "pause.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "stop.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Record, "record.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.PreviousTrack, "previous.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.NextTrack, "next.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rewind, "rewind.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FastForward, "fastforward.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Info);
			yield return new AccessoryDefinitionAction(AccessoryAction.Guide);
			// Favourites is the only entry in the closing group that has a symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Favourites, "star.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Teletext);
			yield return new AccessoryDefinitionAction(AccessoryAction.BoxOffice);
			yield return new AccessoryDefinitionAction(AccessoryAction.Live);
			yield return new AccessoryDefinitionAction(AccessoryAction.LastChannel);
			yield return new AccessoryDefinitionAction(AccessoryAction.Subtitle);
			yield return new AccessoryDefinitionAction(AccessoryAction.PvrVcrMode);
			// Display carries no symbol here, whereas the DVD player gives it music-and-video.wmf.
			yield return new AccessoryDefinitionAction(AccessoryAction.Display);
			yield return new AccessoryDefinitionAction(AccessoryAction.Settings);
		}
	}
}
