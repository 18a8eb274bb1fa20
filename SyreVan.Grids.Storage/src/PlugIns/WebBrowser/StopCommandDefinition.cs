/*
 * Declares the web browser "Stop" command as a lazily created singleton. It keeps the base class's
 * WebBrowser category and execution type. It sets a sort index of 5 and uses a cross symbol.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	public class StopCommandDefinition : WebBrowserCommandDefinition
	{
		private static StopCommandDefinition _instance;
		public static StopCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new StopCommandDefinition()); }
		}

		private StopCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.Stop"; }
		}

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Stop",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Stop loading web page.",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T(
					"Stop downloading the current page in the web browser cell.",
					"Web Browser Navigation Commands");
			}
		}


		/// <summary>
		/// Fixed value 5; its effect depends on how this compares with the SortIndex of other
		/// commands.
		/// </summary>
		public override int SortIndex
		{
			get { return 5; }
		}


		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "cross.wmf";
		}
	}
}
