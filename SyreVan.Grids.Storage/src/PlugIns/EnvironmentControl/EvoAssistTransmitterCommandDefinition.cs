/*
 * Describes a transmitter command that sends an EvoAssist code identified by a command string. The
 * string lives under the "command" parameter and is read and written by static helpers.
 * IsConfigured checks it is non-empty, and the transmitter type is always EvoAssist.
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
	public class EvoAssistTransmitterCommandDefinition : TransmitterCommandDefinitionBase
	{

		/// <summary>
		/// Created lazily on first access to Instance; only one instance exists because the
		/// constructor is private.
		/// </summary>
		private static EvoAssistTransmitterCommandDefinition _instance;
		public static EvoAssistTransmitterCommandDefinition Instance =>
			_instance ??= new EvoAssistTransmitterCommandDefinition();

		public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
		{
			return TransmitterType.EvoAssist;
		}

		/// <summary>
		/// Used by both accessors and by the parameter definition; renaming it in one place only
		/// would break the lookups.
		/// </summary>
		private const string CommandParameterKey = "command";

		public override string ID => "EnvironmentControl.EvoAssistTransmitter";

		public override string DisplayName => StringTranslator.T("EvoAssist", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Transmit an EvoAssist code.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Transmit an EvoAssist code.  This command requires and EasyWave environment control transmitter.", "Environment Control");

		/// <summary>
		/// Casts the raw parameter value to string; a non-string value makes the cast throw.
		/// </summary>
		public static string GetCommand(ParameterDictionary parameters)
		{
			return (string)parameters[CommandParameterKey].Value;
		}

		public static void SetCommand(ParameterDictionary parameters, string value)
		{
			parameters[CommandParameterKey].Value = value;
		}

		/// <summary>
		/// False for null or "", true otherwise. Because the declared default is string.Empty, a
		/// freshly created command is unconfigured until SetCommand writes a value.
		/// </summary>
		public override bool IsConfigured(Command command)
		{
			return !string.IsNullOrEmpty(GetCommand(command.Parameters));
		}

		/// <summary>
		/// Declares just the "command" string parameter, defaulting to empty, which the helpers
		/// above index into.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(CommandParameterKey, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "evoassist.jpg";
		}

		private EvoAssistTransmitterCommandDefinition()
		{
		}

	}

}
