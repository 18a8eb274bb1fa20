/*
 * Describes a transmitter command that sends an EasyWave code selected by a button id. The id is
 * stored under the "button" parameter, read and written through static helpers. IsConfigured
 * reports whether it has been filled in, and the transmitter type is fixed to EasyWave.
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
	public class EasyWaveTransmitterCommandDefinition : TransmitterCommandDefinitionBase
	{

		/// <summary>
		/// Single shared instance, created on first use and reused for every command of this kind.
		/// </summary>
		private static EasyWaveTransmitterCommandDefinition _instance;
		public static EasyWaveTransmitterCommandDefinition Instance =>
			_instance ??= new EasyWaveTransmitterCommandDefinition();

		public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
		{
			return TransmitterType.EasyWave;
		}

		/// <summary>
		/// Key shared by GetButtonId, SetButtonId and the parameter definition below, so all three
		/// must keep the same string.
		/// </summary>
		private const string ButtonIdParameterKey = "button";

		public override string ID => "EnvironmentControl.EasyWaveTransmitter";

		public override string DisplayName => StringTranslator.T("EasyWave", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Transmit an EasyWave code.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Transmit an EasyWave code.  This command requires an EasyWave environment control transmitter.", "Environment Control");

		/// <summary>
		/// The cast throws if the stored value is something other than a string; a null value casts
		/// to null.
		/// </summary>
		public static string GetButtonId(ParameterDictionary parameters)
		{
			return (string)parameters[ButtonIdParameterKey].Value;
		}

		public static void SetButtonId(ParameterDictionary parameters, string value)
		{
			parameters[ButtonIdParameterKey].Value = value;
		}

		/// <summary>
		/// A new command starts with the definition's default of string.Empty, so it counts as
		/// unconfigured until SetButtonId stores a non-empty id. Both null and "" give false.
		/// </summary>
		public override bool IsConfigured(Command command)
		{
			return !string.IsNullOrEmpty(GetButtonId(command.Parameters));
		}

		/// <summary>
		/// Declares the single "button" string parameter with an empty default; this is what makes
		/// the indexer lookups in the helpers find an entry.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(ButtonIdParameterKey, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "easywave.wmf";
		}

		private EasyWaveTransmitterCommandDefinition()
		{
		}

	}

}
