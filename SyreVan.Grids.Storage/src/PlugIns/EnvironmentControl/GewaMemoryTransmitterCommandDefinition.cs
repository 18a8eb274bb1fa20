/*
 * Describes a transmitter command that plays back a code already stored in a Gewa device's memory.
 * The code is kept under the "code" parameter, accessed by static helpers and checked by
 * IsConfigured. It derives directly from the plain transmitter base, so it does not take the
 * learnable base's controller parameter or its CanLearn override.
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
	public class GewaMemoryTransmitterCommandDefinition : TransmitterCommandDefinitionBase
	{

		/// <summary>
		/// Shared instance, built on first access and returned on every later access.
		/// </summary>
		private static GewaMemoryTransmitterCommandDefinition _instance;
		public static GewaMemoryTransmitterCommandDefinition Instance =>
			_instance ??= new GewaMemoryTransmitterCommandDefinition();

		/// <summary>
		/// Reports GewaLink rather than reading any parameter, so the type cannot be changed per
		/// command.
		/// </summary>
		public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
		{
			return TransmitterType.GewaLink;
		}

		/// <summary>
		/// Same key text as the learnable base's code parameter, but it is a separate constant in
		/// an unrelated class.
		/// </summary>
		private const string CodeParameterKey = "code";

		public override string ID => "EnvironmentControl.GewaMemoryTransmitter";

		public override string DisplayName => StringTranslator.T("Gewa memory", "Environment Control");

		public override string DisplayShortDescription => StringTranslator.T("Send a pre-recorded code from the memory of a Gewa.", "Environment Control");

		public override string DisplayDescription => StringTranslator.T("Send a pre-recorded code from the memory of a Gewa device. To record and playback your own codes use the infared command.  This command requires a Gewa environment control transmitter.", "Environment Control");

		/// <summary>
		/// The stored value is cast to string; a value of another type makes the cast throw.
		/// </summary>
		public static string GetCode(ParameterDictionary parameters)
		{
			return (string)parameters[CodeParameterKey].Value;
		}

		public static void SetCode(ParameterDictionary parameters, string value)
		{
			parameters[CodeParameterKey].Value = value;
		}

		/// <summary>
		/// Example: with the default empty code this returns false; after SetCode(parameters, "5")
		/// it returns true.
		/// </summary>
		public override bool IsConfigured(Command command)
		{
			return !string.IsNullOrEmpty(GetCode(command.Parameters));
		}

		/// <summary>
		/// One string parameter, "code", with an empty default, which the GetCode and SetCode
		/// helpers rely on.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(CodeParameterKey, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "gewa.wmf";
		}

		private GewaMemoryTransmitterCommandDefinition()
		{
		}

	}

}
