/*
 * Declares the "Link up" web browser command as a lazily created singleton. It uses the links
 * category in place of the base WebBrowser category and may auto-repeat. It keeps the base class's
 * execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;


namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	public class SpatialNavigateUpCommandDefinition : WebBrowserCommandDefinition
	{
		private static SpatialNavigateUpCommandDefinition _instance;
		public static SpatialNavigateUpCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SpatialNavigateUpCommandDefinition()); }
		}

		private SpatialNavigateUpCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.SpatialNavigateUp"; }
		}

		/// <summary>
		/// Overrides the base WebBrowser category with WebBrowserLinks.
		/// </summary>
		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowserLinks; }
		}

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Link up",
					"Web Browser Navigation Commands");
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
					"Move to the next link up.",
					"Web Browser Navigation Commands");
			}
		}

		/// <summary>
		/// Reports true, so this command is marked as valid for auto-repeat.
		/// </summary>
		public override bool IsValidAutoRepeatCommand
		{
			get { return true; }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "link_up.wmf";
		}
	}
}
