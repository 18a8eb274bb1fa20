/*
 * Declares the zoom command as a set-value-option command with three options: set to a value,
 * increase and decrease. The default option is set to a value. The command also exposes public
 * zoom bounds of 25 and 250. It runs with the synchronous single-activation non-blocking execution
 * type, and one instance is created lazily and then reused.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	public class SetZoomCommandDefinition : SetValueOptionCommandDefinition
	{
		/// <summary>
		/// Created on the first read of Instance and returned on every later read.
		/// </summary>
		private static SetZoomCommandDefinition _instance;
		public static SetZoomCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SetZoomCommandDefinition()); }
		}

		private SetZoomCommandDefinition() { }

		public override string ID
		{
			get { return "WebBrowser.SetZoom"; }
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
					"Set the web page zoom for the web browser.",
					"Web Browser Navigation Commands");
			}
		}


		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowserView; }
		}

		/// <summary>
		/// Declared here because this class derives from SetValueOptionCommandDefinition, not
		/// WebBrowserCommandDefinition. It returns the same type for any parameters.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Public lower and upper zoom bounds; this class declares them but does not read them
		/// itself.
		/// </summary>
		public static readonly int MinZoom = 25;
		public static readonly int MaxZoom = 250;

		/// <summary>
		/// Builds a new array on each read with exactly these three options.
		/// </summary>
		public override IEnumerable<SetValueOptions> ValidOptions
		{
			get
			{
				return new[]
				{
					SetValueOptions.SetToValue,
					SetValueOptions.Increase,
					SetValueOptions.Decrease,
				};
			}
		}

		protected override SetValueOptions DefaultSetValueOption => SetValueOptions.SetToValue;


		/// <summary>
		/// Sealed, so subclasses cannot change these three symbol names.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "zoom.wmf";
			yield return "zoom_in.wmf";
			yield return "zoom_out.wmf";
		}
	}
}
