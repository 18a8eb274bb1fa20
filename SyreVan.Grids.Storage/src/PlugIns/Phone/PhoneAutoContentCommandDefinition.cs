using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// Command to make a phone call using the <c>number</c> parameter.  This command is
	/// used for auto-content cells and is hidden in the command browser.
	/// </summary>
	public class PhoneAutoContentCommandDefinition : CommandDefinition
	{
		private const string NumberParameterKey = "number";

		private static PhoneAutoContentCommandDefinition _instance;
		public static PhoneAutoContentCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new PhoneAutoContentCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Phone.DialContact"; }
		}

		public override string DisplayName
		{
			get { return null; }
		}

		public override string DisplayShortDescription
		{
			get { return null; }
		}

		public override string DisplayDescription
		{
			get { return null; }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override bool IsDisplayedInBrowser
		{
			get { return false; /* Must be used from a cell */ }
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(NumberParameterKey);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			return Enumerable.Empty<string>();
		}

		private PhoneAutoContentCommandDefinition()
		{
		}

		public static string GetNumber(ParameterDictionary parameters)
		{
			return (string)parameters[NumberParameterKey].Value;
		}

		public static void SetNumber(ParameterDictionary parameters, string value)
		{
			parameters[NumberParameterKey].Value = value;
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Must block because some phone call cells do an immediate (blocking) backup before executing any phone call commands
			// and we need to wait for the backup to finish
			return CommandExecutionType.SynchronousSingleActivationBlocking;
		}
	}
}
