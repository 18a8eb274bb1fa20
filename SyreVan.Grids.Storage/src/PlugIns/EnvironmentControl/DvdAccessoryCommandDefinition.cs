/*
 * Defines the DVD player accessory type: ID, type string, translated names, default symbol and a
 * remote-control set of thirty-three actions. The single instance is created on first access to
 * Instance. GetActions yields, in order, power, the ten number keys, volume and mute, menu and
 * navigation keys, and playback and track controls, then subtitle, display and settings. Each
 * enumeration builds new action objects.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class DvdAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static DvdAccessoryCommandDefinition _instance;

		/// <summary>
		/// Created on first read and then reused; because the constructor is private, every caller
		/// gets this same object.
		/// </summary>
		public static DvdAccessoryCommandDefinition Instance => _instance ?? (_instance = new DvdAccessoryCommandDefinition());

		private DvdAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.DvdAccessory";

		public override string AccessoryType => "dvd";

		/// <summary>
		/// The text goes through StringTranslator.T on every read rather than being stored, with
		/// the same second argument as the other accessory names.
		/// </summary>
		public override string DisplayName => StringTranslator.T("DVD player", "Environment Control Accessories");

		public override string AutoContentName => StringTranslator.T("DVD players", "Environment Control Accessories");

		protected override string SymbolName => "dvd.wmf";

		protected override System.Collections.Generic.IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			yield return new AccessoryDefinitionAction(AccessoryAction.Power, "shutdown.wmf");
			// All ten number keys pass disableWhenNonSelected as false, while the other actions
			// leave that parameter at the constructor's default. The keys are yielded 1 to 9, then
			// 0.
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
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Mute, "speaker_mute.wmf");
			// DvdMenu and TitleMenu, like Subtitle and Settings further down, use the constructor
			// without a symbol file.
			yield return new AccessoryDefinitionAction(AccessoryAction.DvdMenu);
			yield return new AccessoryDefinitionAction(AccessoryAction.TitleMenu);
			yield return new AccessoryDefinitionAction(AccessoryAction.Ok, "enter.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Exit, "go-back.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Up, "arrow_up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Down, "arrow_down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Left, "arrow_left.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Right, "arrow_right.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Play, "play.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Pause, "pause.wmf");
			// Stop here uses stop.wmf, not the cross.wmf used by the curtain, blind and door Stop
			// actions.
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "stop.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Record, "record.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.PreviousTrack, "previous.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.NextTrack, "next.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rewind, "rewind.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FastForward, "fastforward.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Subtitle);
			// Display has a symbol here, while the set-top box yields Display without one.
			yield return new AccessoryDefinitionAction(AccessoryAction.Display, "music-and-video.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Settings);
		}
	}
}
