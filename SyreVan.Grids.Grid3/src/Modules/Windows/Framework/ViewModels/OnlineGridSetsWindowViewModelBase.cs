/*
 * Base for online grid set windows. The title follows the current tab's name and the cancel button
 * reads "Close". It also offers a shared confirmation step before an upload is abandoned.
 */
using SyreVan.Logging;
using SyreVan.Translation;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Modal;
using SyreVan.Common.Interfaces.Modal;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class OnlineGridSetsWindowViewModelBase : BrowserWindowViewModelBase
	{
		public override string WindowTitle => Tabs.CurrentPage.Name;
		public override string CancelText => T("Close");

		/// <summary>
		/// Shows a Yes/No box with No as the default. Only on Yes does it call cancelCallback and
		/// return true; otherwise the callback is not called and the result is false.
		/// </summary>
		public static async Task<bool> AskIfUserWantsToCancelCurrentUploadAsync(System.Action cancelCallback)
		{
			if (await MessageBoxUtility.ShowAsync($"{T("This will cancel the current upload. Are you sure you want to cancel?")}", T("Upload in Progress"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) == PlatformMessageBoxResult.Yes)
			{
				cancelCallback.Invoke();
				return true;
			}

			return false;
		}
	}
}
