/*
 * Declares the obsolete zoom command, marked so that use gives a compiler warning rather than an
 * error. IsDisplayedInBrowser is false. The zoom level is stored as an int parameter under the key
 * "level" with a default of 150. GetZoomLevel and SetZoomLevel read and write that parameter. It
 * is a lazily created singleton in the WebBrowserView category.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	[Obsolete("Replaced by SetZoomCommandDefinition", false)]
	public class ZoomCommandDefinition : WebBrowserCommandDefinition
	{
		private static ZoomCommandDefinition _instance;
		public override bool IsDisplayedInBrowser => false;

		public static ZoomCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new ZoomCommandDefinition()); }
		}

		private ZoomCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.Zoom"; }
		}

		public override string DisplayName
		{
			get
			{
				return StringTranslator.T(
					"Zoom",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayShortDescription
		{
			get
			{
				return StringTranslator.T(
					"Zoom web page.",
					"Web Browser Navigation Commands");
			}
		}

		public override string DisplayDescription
		{
			get
			{
				return StringTranslator.T(
					"Set the web page zoom to the specified percentage.",
					"Web Browser Navigation Commands");
			}
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowserView; }
		}

		/// <summary>
		/// Shared by GetZoomLevel, SetZoomLevel and ParameterDefinitions, so all three address the
		/// same parameter.
		/// </summary>
		private const string ZoomLevelParameterKey = "level";

		/// <summary>
		/// The cast unboxes Value, so the stored value must be an int, as SetZoomLevel writes it.
		/// </summary>
		public static int GetZoomLevel(ParameterDictionary parameters)
		{
			return (int)parameters[ZoomLevelParameterKey].Value;
		}

		public static void SetZoomLevel(ParameterDictionary parameters, int value)
		{
			parameters[ZoomLevelParameterKey].Value = value;
		}

		/// <summary>
		/// Yields one IntParameterDefinition for the "level" key with default value 150.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get { yield return new IntParameterDefinition(ZoomLevelParameterKey, 150); }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "zoom.wmf";
		}
	}
}
