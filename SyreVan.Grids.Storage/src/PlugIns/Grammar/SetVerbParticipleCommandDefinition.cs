/*
 * Defines the hidden command that chooses a participle for verb cells, held in the one string
 * parameter "participle" with an empty-string default. The static Get and Set helpers index a
 * ParameterDictionary by that key. A lazily created single instance supplies the ID, translated
 * texts, the Verbs category, two symbols and a constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbParticipleCommandDefinition : CommandDefinition
	{
		private static SetVerbParticipleCommandDefinition _instance;
		public static SetVerbParticipleCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SetVerbParticipleCommandDefinition()); }
		}

		/// <summary>
		/// Same text as the participle key in VerbDataCommandDefinitionBase, where GetVerbPart
		/// writes "infinitive" or "gerund" under it when converting legacy verb parts.
		/// </summary>
		private const string ParticipleParameterKey = "participle";

		public static string GetParticiple(ParameterDictionary parameters)
		{
			// The stored object is cast to string, so null stays null and a non-string value
			// throws InvalidCastException.
			return (string)parameters[ParticipleParameterKey].Value;
		}

		public static void SetParticiple(ParameterDictionary parameters, string value)
		{
			parameters[ParticipleParameterKey].Value = value;
		}

		public  override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		public override string ID
		{
			get { return "Verbs.SetParticiple"; }
		}

		public override string DisplayName
		{
			get { return "Participle".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the participle for verb cells.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set the participle for verb cells: present participle or past participle.\n\nVerb cells will change to match the selected participle.  This will also restrict the suggestions from the Suggest Verbs command.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(ParticipleParameterKey, string.Empty);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb-present-participle.wmf";
			yield return "verb-past-participle.wmf";
		}

		private SetVerbParticipleCommandDefinition()
		{
		}
		
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
