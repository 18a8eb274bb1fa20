/*
 * Defines a toggle command that switches reduced infrared mode for eye gaze. It is a singleton
 * hidden from the command browser. The on option is labelled "Low IR" and the off option "High
 * IR". One symbol is used whatever the toggle state.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
	public class SetIlluminationModeToggleCommandDefinition : ToggleCommandDefinition
	{
		private static SetIlluminationModeToggleCommandDefinition _instance;

		public static SetIlluminationModeToggleCommandDefinition Instance
			=> _instance ?? (_instance = new SetIlluminationModeToggleCommandDefinition());

		public override string ID => "Settings.IlluminationMode";

		public override string DisplayName => StringTranslator.T
		(
			"Reduced infrared mode", 
			"Settings"
		);

		public override string DisplayShortDescription => DisplayDescription;

		/// <summary>
		/// Translated once when the type is initialized and reused by DisplayDescription, while the
		/// other texts call the translator on each read.
		/// </summary>
		public static readonly string LowIRDescription = StringTranslator.T
		(
            "Lumin-i eye gaze only.\n\nToggle reduced infrared mode on (low) and off (high).\n\nTurn this mode on to reduce infrared interference, however this may reduce eye gaze performance when outdoors.", 
			"Settings"
		);
		public override string DisplayDescription => LowIRDescription;

		public override CommandCategory Category => CommandCategories.AccessEyeGaze;

		/// <summary>
		/// Hidden from the command browser.
		/// </summary>
		public override bool IsDisplayedInBrowser => false;

		/// <summary>
		/// Sealed and ignores the language, so the same infrared symbol is used in both toggle
		/// states.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "ir_high.wmf";
		}

		/// <summary>
		/// "On" means reduced infrared, so the low setting is the on option.
		/// </summary>
		public override string OnOptionText => StringTranslator.T
		(
            "Low IR", 
			"Settings"
		);

		public override string OffOptionText => StringTranslator.T
		(
            "High IR", 
			"Settings"
		);

		private SetIlluminationModeToggleCommandDefinition()
		{
		}
	}
}
