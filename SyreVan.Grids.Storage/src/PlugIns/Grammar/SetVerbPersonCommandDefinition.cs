/*
 * Defines the hidden command that sets the subject of verb cells through three string parameters,
 * person, number and gender, each with an empty-string default. Static Get and Set helpers read
 * and write each parameter by its key in a ParameterDictionary. A lazily created single instance
 * supplies the ID, texts passed through T with "Verbs", the Verbs category, seven symbols and a
 * constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbPersonCommandDefinition : CommandDefinition
	{
		private static SetVerbPersonCommandDefinition _instance;
		public static SetVerbPersonCommandDefinition Instance
		{
			// Made on first access and reused afterwards; the private constructor allows no other
			// instances from outside the class.
			get { return _instance ?? (_instance = new SetVerbPersonCommandDefinition()); }
		}
		
		public override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		/// <summary>
		/// These three texts equal the matching keys in VerbDataCommandDefinitionBase, and the
		/// number key also equals the one in ModifyNounCellsCommandDefinition.
		/// </summary>
		private const string PersonParameterKey = "person";
		private const string NumberParameterKey = "number";
		private const string GenderParameterKey = "gender";

		public static string GetPerson(ParameterDictionary parameters)
		{
			return (string)parameters[PersonParameterKey].Value;
		}

		public static void SetPerson(ParameterDictionary parameters, string value)
		{
			parameters[PersonParameterKey].Value = value;
		}

		public static string GetNumber(ParameterDictionary parameters)
		{
			// Casts to string: a null value returns null, and any other non-string type throws
			// InvalidCastException.
			return (string)parameters[NumberParameterKey].Value;
		}

		public static void SetNumber(ParameterDictionary parameters, string value)
		{
			parameters[NumberParameterKey].Value = value;
		}

		public static string GetGender(ParameterDictionary parameters)
		{
			return (string)parameters[GenderParameterKey].Value;
		}

		public static void SetGender(ParameterDictionary parameters, string value)
		{
			parameters[GenderParameterKey].Value = value;
		}

		public override string ID
		{
			get { return "Verbs.SetPerson"; }
		}

		public override string DisplayName
		{
			get { return "Subject".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the subject for verb cells.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set the subject for verb cells: first, second or third person and singular or plural.\n\nVerb cells will change to match the selected subject.  This will also restrict the suggestions from the Suggest Verbs command.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(PersonParameterKey, string.Empty);
				yield return new StringParameterDefinition(NumberParameterKey, string.Empty);
				yield return new StringParameterDefinition(GenderParameterKey, string.Empty);
			}
		}

		/// <summary>
		/// Groups the symbols by person, gender and number, matching the three parameters; the
		/// language argument is ignored.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb-person.wmf";
			yield return "verb-first-person.wmf";
			yield return "verb-third-person.wmf";

			yield return "male.wmf";
			yield return "female.wmf";

			yield return "verb-singular.wmf";
			yield return "verb-plural.wmf";
		}

		private SetVerbPersonCommandDefinition()
		{
		}
		
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
