/*
 * Describes the infrared transmitter command. It adds only its ID, translated text, symbol and
 * singleton access to the learnable base. The controller, code, learning and configuration logic
 * all come from that base.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines a command that transmits the stored environment control code.
	/// </summary>
	public class LearnableTransmitterCommandDefinition : LearnableTransmitterCommandDefinitionBase
	{
		/// <summary>
		/// Unlike the BJ subclass, this class leaves GetTransmitterType to the base, so the type
		/// comes from the "controller" parameter.
		/// </summary>
		public override string ID => "EnvironmentControl.LearnableTransmitter";

		public override string DisplayName => StringTranslator.T("Infrared", "Environment Control");

		/// <summary>
		/// Short and full descriptions are the same text, because the short one returns the full
		/// one.
		/// </summary>
		public override string DisplayShortDescription => DisplayDescription;

		public override string DisplayDescription => StringTranslator.T("Transmit an infrared code.", "Environment Control");

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "ecu.wmf";
		}

		/// <summary>
		/// Single lazily created instance; the constructor below is private.
		/// </summary>
		private static LearnableTransmitterCommandDefinition _instance;
		public static LearnableTransmitterCommandDefinition Instance =>
			_instance ??= new LearnableTransmitterCommandDefinition();

		private LearnableTransmitterCommandDefinition()
		{
		}
	}

}
