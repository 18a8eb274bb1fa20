/*
 * Defines the hidden verb command that sets the aspect of verb cells through one string parameter,
 * "aspect", which the static helpers read and write. A single lazily built instance returns a
 * fixed ID, texts passed through T with "Verbs", the Verbs category, three symbol files and a
 * constant execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public class SetVerbAspectCommandDefinition : CommandDefinition
	{
		private static SetVerbAspectCommandDefinition _instance;
		public static SetVerbAspectCommandDefinition Instance
		{
			// Built on first access and then reused; the constructor is private.
			get { return _instance ?? (_instance = new SetVerbAspectCommandDefinition()); }
		}
		    
		/// <summary>
		/// Same text as the aspect key in VerbDataCommandDefinitionBase, so both classes' helpers
		/// address the same entry of any dictionary they are given.
		/// </summary>
		private const string AspectParameterKey = "aspect";

		public static string GetAspect(ParameterDictionary parameters)
		{
			return (string)parameters[AspectParameterKey].Value;
		}

		public static void SetAspect(ParameterDictionary parameters, string value)
		{
			parameters[AspectParameterKey].Value = value;
		}

		public override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		public override string ID
		{
			get { return "Verbs.SetAspect"; }
		}

		public override string DisplayName
		{
			get { return "Aspect".T("Verbs"); }
		}

		public override string DisplayShortDescription
		{
			get { return "Set the aspect for verb cells.".T("Verbs"); }
		}

		public override string DisplayDescription
		{
			get { return "Set the aspect for verb cells: simple, perfect or continuous.\n\nVerb cells will change to match the selected aspect.  This will also restrict the suggestions from the Suggest Verbs command.".T("Verbs"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Verbs; }
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(AspectParameterKey, string.Empty);
			}
		}

		/// <summary>
		/// One symbol per aspect choice named in DisplayDescription; the language argument is not
		/// used.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "verb-simple.wmf";
			yield return "verb-perfect.wmf";
			yield return "verb-continuous.wmf";
		}
		    
		private SetVerbAspectCommandDefinition()
		{
		}
		
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
