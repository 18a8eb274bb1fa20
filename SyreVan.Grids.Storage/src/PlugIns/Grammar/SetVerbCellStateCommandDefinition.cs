/*
 * Defines the verb-cell state command. Unlike the other verb commands here, it derives from
 * VerbDataCommandDefinitionBase, so it carries the full set of verb parameters, with VerbPart.Verb
 * as the default part. A lazily made single instance gives the ID, translated texts, the Verbs
 * category, the symbol list and a constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbCellStateCommandDefinition : VerbDataCommandDefinitionBase
	{
		private static SetVerbCellStateCommandDefinition _instance;
		public static SetVerbCellStateCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SetVerbCellStateCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Verbs.SetVerbCellState"; }
		}

		public override string DisplayName
		{
			get { return "Modify verb cells".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the part of the verb for verb cells.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set the part of the verb for verb cells.\n\nVerb cells will change to display the part of the verb.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		/// <summary>
		/// Feeds the default of the verbpart enum parameter, which the base class declares first.
		/// </summary>
		protected override VerbPart DefaultVerbPart
		{
			get { return VerbPart.Verb; }
		}

		/// <summary>
		/// Lists verb_cell.wmf, then every symbol that the root, person, time, aspect, infinitive
		/// and participle commands list, grouped the same way.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb_cell.wmf";

			yield return "verb-root.wmf";

			yield return "verb-person.wmf";
			yield return "verb-first-person.wmf";
			yield return "verb-third-person.wmf";

			yield return "male.wmf";
			yield return "female.wmf";

			yield return "verb-singular.wmf";
			yield return "verb-plural.wmf";

			yield return "verb-time.wmf";
			yield return "verb-past.wmf";
			yield return "verb-present.wmf";
			yield return "verb-future.wmf";

			yield return "verb-simple.wmf";
			yield return "verb-perfect.wmf";
			yield return "verb-continuous.wmf";

			yield return "infinity.wmf";
			yield return "verb-present-participle.wmf";
			yield return "verb-past-participle.wmf";
		}

		private SetVerbCellStateCommandDefinition()
		{
		}
		
		/// <summary>
		/// Returns the same type whatever the parameters hold.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}		
	}
}
