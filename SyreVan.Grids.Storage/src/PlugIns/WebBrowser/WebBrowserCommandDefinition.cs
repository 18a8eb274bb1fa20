/*
 * Abstract base for web browser commands. It gives them the WebBrowser category and the
 * synchronous single-activation non-blocking execution type. Several subclasses here override the
 * category and keep the execution type.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
	public abstract class WebBrowserCommandDefinition : CommandDefinition
	{
		protected WebBrowserCommandDefinition() { }

		public override CommandCategory Category
		{
			get { return CommandCategories.WebBrowser; }
		}

		/// <summary>
		/// Ignores parameters and returns the same type for every call.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
