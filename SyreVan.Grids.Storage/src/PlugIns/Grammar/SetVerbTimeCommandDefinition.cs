/*
 * Defines the hidden command that sets the tense of verb cells through one string parameter,
 * "time", with an empty-string default, which the static helpers read and write. A lazily created
 * single instance supplies the ID, texts passed through T with "Verbs", the Verbs category, four
 * symbols and a constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbTimeCommandDefinition : CommandDefinition
	{
		private static SetVerbTimeCommandDefinition _instance;
		public static SetVerbTimeCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SetVerbTimeCommandDefinition()); }
		}
		   
		public override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		/// <summary>
		/// The key is "time" even though the display name is Tense; stored values and the helpers
		/// must use this key, which also matches the time key in the base class.
		/// </summary>
		private const string TimeParameterKey = "time";

		public static string GetTime(ParameterDictionary parameters)
		{
			return (string)parameters[TimeParameterKey].Value;
		}

		public static void SetTime(ParameterDictionary parameters, string value)
		{
			parameters[TimeParameterKey].Value = value;
		}

		public override string ID
		{
			get { return "Verbs.SetTime"; }
		}

		public override string DisplayName
		{
			get { return "Tense".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the tense for verb cells.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set the tense for verb cells: past, present or future.\n\nVerb cells will change to match the selected tense.  This will also restrict the suggestions from the Suggest Verbs command.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(TimeParameterKey, string.Empty);
			}
		}

		/// <summary>
		/// A general time symbol, followed by one symbol per tense named in DisplayDescription; the
		/// same list is returned for every language.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb-time.wmf";
			yield return "verb-past.wmf";
			yield return "verb-present.wmf";
			yield return "verb-future.wmf";
		}
		    
		private SetVerbTimeCommandDefinition()
		{
		}
		
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
