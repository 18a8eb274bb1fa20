/*
 * Declares the "Speak" command on JavaScriptCommandDefinition as a lazily created singleton. It
 * sits in the accessible-websites category, and its texts are translated with their own
 * accessible-websites grouping string. It has one speech symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	public class SpeakJavascriptFunctionCommandDefinition : JavaScriptCommandDefinition
	{
		private static SpeakJavascriptFunctionCommandDefinition _instance;
		public static SpeakJavascriptFunctionCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SpeakJavascriptFunctionCommandDefinition()); }
		}

		private SpeakJavascriptFunctionCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.SpeakJavascriptFunction"; }
		}


		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowserAccessibleWebsites; }
		}

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Speak",
					"Web Browser Accessible Websites");
			}
		}

		/// <summary>
		/// Reuses DisplayDescription, so the short and full descriptions always match.
		/// </summary>
		public override string DisplayShortDescription
		{
			get { return DisplayDescription; }
		}

		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T(
					"Speak the result of the predefined command.",
					"Web Browser Accessible Websites");
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "speak_all.wmf";
		}
	}
}
