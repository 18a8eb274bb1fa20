/*
 * Declares the obsolete zoom-out command, which gives a warning rather than an error when used.
 * IsDisplayedInBrowser is false. It is a lazily created singleton in the WebBrowserView category,
 * may auto-repeat and uses one zoom-out symbol.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	[Obsolete("Replaced by SetZoomCommandDefinition", false)]
	public class ZoomOutCommandDefinition : WebBrowserCommandDefinition
	{
		private static ZoomOutCommandDefinition _instance;
		public override bool IsDisplayedInBrowser => false;

		public static ZoomOutCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new ZoomOutCommandDefinition()); }
		}

		private ZoomOutCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.ZoomOut"; }
		}

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Zoom out",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Zoom out web page.",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T(
					"Zoom out of a web page.",
					"Web Browser Navigation Commands");
			}
		}


		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowserView; }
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
			yield return "zoom_out.wmf";
		}
	}
}
