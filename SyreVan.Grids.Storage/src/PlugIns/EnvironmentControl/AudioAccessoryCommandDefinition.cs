/*
 * Defines the audio-system accessory as a singleton and lists its remote-control style actions,
 * each paired with a picture file where one exists. The actions run from power and playback
 * through volume, source modes and menu navigation. The base class looks these entries up by Id to
 * build the command's symbols.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class AudioAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static AudioAccessoryCommandDefinition _instance;
		/// <summary>
		/// Lazily creates the single shared instance; the constructor below is private.
		/// </summary>
		public static AudioAccessoryCommandDefinition Instance => _instance ?? (_instance = new AudioAccessoryCommandDefinition());

		private AudioAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.AudioAccessory";

		public override string AccessoryType => "audio";
		
        /// <summary>
        /// Name shown in the command parameters of autocontent making
        /// </summary>
        public override string DisplayName => StringTranslator.T("Audio system", "Environment Control Accessories");


        /// <summary>
        /// This word is added to the displayname in autocontent making
        /// </summary>
        public override string AutoContentName => StringTranslator.T("Audio systems", "Environment Control Accessories");

        /// <summary>
        /// The accessory's own symbol file. The base reports it as its only symbol reference and
        /// uses it for the Symbol property.
        /// </summary>
        protected override string SymbolName => "hi-fi.wmf";

		protected override IEnumerable<AccessoryDefinitionAction> GetActions()
		{			
			// Power comes first and matches the base class's default action, so a newly created
			// audio command resolves to shutdown.wmf as its queue symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.Power, "shutdown.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Play, "play.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Pause, "pause.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Stop, "stop.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Record, "record.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.PreviousTrack, "previous.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.NextTrack, "next.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Rewind, "rewind.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.FastForward, "fastforward.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Shuffle, "shuffle.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Repeat, "repeat.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeUp, "speaker_plus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.VolumeDown, "speaker_minus.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Mute, "speaker_mute.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.PresetUp, "add.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.PresetDown, "subtract.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Sleep, "rest.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.CdMode, "dvd.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.DigitalRadioMode, "radio.wmf");
			// Both radio modes use radio.wmf, and they stay distinct because the base matches on
			// Id, not on picture.
			yield return new AccessoryDefinitionAction(AccessoryAction.AnalogueRadioMode, "radio.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.iPodMode, "ipod.wmf");
			// These three actions have no picture, so for them the base returns a null queue
			// symbol and yields no parameter symbol.
			yield return new AccessoryDefinitionAction(AccessoryAction.ExtMode);
			yield return new AccessoryDefinitionAction(AccessoryAction.AmFmLw);
			yield return new AccessoryDefinitionAction(AccessoryAction.Menu);
			yield return new AccessoryDefinitionAction(AccessoryAction.Ok, "enter.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Up, "arrow_up.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Down, "arrow_down.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Left, "arrow_left.wmf");
			yield return new AccessoryDefinitionAction(AccessoryAction.Right, "arrow_right.wmf");
		}
	}
}
