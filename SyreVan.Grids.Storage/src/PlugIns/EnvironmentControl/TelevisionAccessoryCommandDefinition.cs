/*
 * Describes the television accessory: its type key, translated names, symbol and the full list of
 * remote-control actions it offers. GetActions yields each AccessoryAction with a symbol file name
 * and a flag, and the order of the yields is the order consumers receive them in. A single shared
 * instance represents the accessory.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	public class TelevisionAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{

		/// <summary>
		/// Created once on first access and reused; the private constructor blocks other instances.
		/// </summary>
		private static TelevisionAccessoryCommandDefinition _instance;
		public static TelevisionAccessoryCommandDefinition Instance =>
			_instance ??= new TelevisionAccessoryCommandDefinition();

		private TelevisionAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.TelevisionAccessory";

		/// <summary>
		/// Plain string key, not translated, unlike DisplayName and AutoContentName.
		/// </summary>
		public override string AccessoryType => "television";

		public override string DisplayName => StringTranslator.T("Television", "Environment Control Accessories");

		/// <summary>
		/// Plural translated name. MoreAccessoriesCommandDefinition lower-cases it for its content
		/// name.
		/// </summary>
		public override string AutoContentName => StringTranslator.T("Televisions", "Environment Control Accessories");

		/// <summary>
		/// Same file as the TvMode action's symbol further down.
		/// </summary>
		protected override string SymbolName => "television.wmf";

		/// <summary>
		/// Yields 50 actions lazily, on each enumeration, in a fixed order: power, digits, colour
		/// keys, channel and volume, navigation, transport, then extra functions and input modes.
		/// </summary>
		protected override IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			// The third argument is true for every action except the ten digit keys.
			yield return new AccessoryDefinitionAction(AccessoryAction.Power, "shutdown.wmf", true);
			// Digits 1 to 9 come first and 0 follows them; all ten have the flag set to false.
			yield return new AccessoryDefinitionAction(AccessoryAction.Number1, "1.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number2, "2.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number3, "3.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number4, "4.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number5, "5.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number6, "6.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number7, "7.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number8, "8.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number9, "9.wmf", false);
			yield return new AccessoryDefinitionAction(AccessoryAction.Number0, "0.wmf", false);
			// The four colour keys use the dot symbols and have the flag set to true.
			yield return new AccessoryDefinitionAction(AccessoryAction.Red, "dot-red.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Green, "dot-green.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Yellow, "dot-yellow.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Blue, "dot-blue.wmf", true);
			// Channel up and down reuse the generic add and subtract symbols.
			yield return new AccessoryDefinitionAction(AccessoryAction.ChannelUp, "add.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.ChannelDown, "subtract.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Mute, "speaker_mute.wmf", true);
			// A null symbol name is passed here and for several later actions (Info, Guide,
			// Teletext and others), so these actions come without a symbol file.
			yield return new AccessoryDefinitionAction(AccessoryAction.Menu, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Ok, "enter.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Exit, "go-back.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Up, "arrow_up.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Down, "arrow_down.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Left, "arrow_left.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Right, "arrow_right.wmf", true);
			// Transport controls, each with its own symbol. Stop here uses stop.wmf, while the
			// window accessory's Stop uses cross.wmf.
			yield return new AccessoryDefinitionAction(AccessoryAction.Play, "play.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Pause, "pause.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "stop.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Record, "record.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.PreviousTrack, "previous.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.NextTrack, "next.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Rewind, "rewind.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.FastForward, "fastforward.wmf", true);
			// Info, Guide, Teletext, BoxOffice, Live, LastChannel, Subtitle and Source all pass
			// null symbols; Favourites is the only one in this run with a symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Info, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Guide, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Favourites, "star.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Teletext, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.BoxOffice, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Live, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.LastChannel, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Subtitle, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Source, null, true);
			// Input mode actions: only DvdMode and TvMode have symbols, and PvrVcrMode and
			// CableSatelliteMode pass null.
			yield return new AccessoryDefinitionAction(AccessoryAction.DvdMode, "dvd.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.TvMode, "television.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.PvrVcrMode, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.CableSatelliteMode, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Display, null, true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Settings, null, true);
		}

	}

}
