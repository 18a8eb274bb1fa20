/*
 * Describes the command that chooses a specific accessory by name when several of the same type
 * exist. The name is a single string parameter read and written through static helpers. Its sort
 * position is computed from the accessory count so that it falls after every per-accessory page
 * command.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines a command that selects which accessory to use.
	/// </summary>
	public class SelectAccessoryByIdCommandDefinition : CommandDefinition
	{
		/// <summary>
		/// Lazily created singleton; only Instance can produce it.
		/// </summary>
		private static SelectAccessoryByIdCommandDefinition _instance;
		public static SelectAccessoryByIdCommandDefinition Instance =>
			_instance ??= new SelectAccessoryByIdCommandDefinition();

		public override string ID => "EnvironmentControl.SelectAccessoryById";

		/// <summary>
		/// Shared by the accessors and the parameter definition, so the three stay in step only
		/// while they use this constant.
		/// </summary>
		private const string AccessoryNameParameterKey = "accessory";

		public static string GetAccessoryName(ParameterDictionary parameters)
		{
			// Casts the stored value to string; the cast throws on a non-string value.
			return (string)parameters[AccessoryNameParameterKey].Value;
		}

		public static void SetAccessoryName(ParameterDictionary parameters, string value)
		{
			parameters[AccessoryNameParameterKey].Value = value;
		}

		public override string DisplayName => StringTranslator.T("Select accessory", "Environment Control Commands");

		public override string DisplayShortDescription => StringTranslator.T("Specify which accessory to use.", "Environment Control Command Descriptions");

		public override string DisplayDescription => StringTranslator.T("Select an accessory.  Use this command when you have more than one accessory of the same type and you want to choose which one will be used.", "Environment Control Command Descriptions");

		public override CommandCategory Category => CommandCategories.AccessorySelectionEnvironmentControl;

		/// <summary>
		/// With three accessories this gives 3*2+2 = 8, above the odd indices 1, 3 and 5 used by
		/// the accessory page commands. It re-enumerates All on each read.
		/// </summary>
		public override int SortIndex => AccessoryActionCommandDefinition.All.Count() * 2 + 2;

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Public ParameterDefinitions, unlike the transmitter commands, which supply theirs
		/// through TransmitterParameterDefinitions; the only entry is the accessory name with an
		/// empty default.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(AccessoryNameParameterKey, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "remote.wmf";
		}

		private SelectAccessoryByIdCommandDefinition()
		{
		}
	}

}
