/*
 * Describes a radio transmitter command for BJ Control codes. It inherits the "controller" and
 * "code" parameters and the learning support from the learnable transmitter base. It pins the
 * reported transmitter type to Bj and supplies its own ID, text and symbol.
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
	public class BjTransmitterCommandDefinition : LearnableTransmitterCommandDefinitionBase
	{

		/// <summary>
		/// Created once on first access through Instance; the private constructor prevents other
		/// instances.
		/// </summary>
		private static BjTransmitterCommandDefinition _instance;
		public static BjTransmitterCommandDefinition Instance =>
			_instance ??= new BjTransmitterCommandDefinition();

		/// <summary>
		/// Overrides the base version, which reads the "controller" parameter, so this command
		/// reports Bj whatever that parameter holds.
		/// </summary>
		public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
		{
			return TransmitterType.Bj;
		}

		public override string ID => "EnvironmentControl.BjTransmitter";

		public override string DisplayName => StringTranslator.T("BJ Control radio", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Transmit a BJ Control radio code.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Transmit a BJ Control radio code.  This command requires an BJ Control environment control transmitter.", "Environment Control");

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "bj.wmf";
		}

		private BjTransmitterCommandDefinition()
		{
		}

	}

}
