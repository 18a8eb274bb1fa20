/*
 * Animation-actions tab for the Symoji picture library. It passes that library's id to the base as
 * the scheme name and shows the action command definition's display name. Each action found
 * becomes a SymojiAnimationActionResultViewModel.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels
{
	public class SymojiAnimationActionsTabViewModel : AnimationActionsTabViewModelBase
	{
		public override string Name => AnimationActionCommandDefinition.Instance.DisplayName;

		public SymojiAnimationActionsTabViewModel(BrowserWindowViewModelBase window, string animationId, Locale locale)
			:base(window, animationId, KnownPictureLibraryIds.Symoji, locale)
		{
		}

		protected override AnimationActionResultViewModel CreateAnimationActionsResult(string caption, ISymbol image, int id)
		{
			return new SymojiAnimationActionResultViewModel(caption, image, id);
		}
	}
}
