/*
 * Animation-actions tab for the interactive-learning picture library. It passes that library's id
 * to the base as the scheme name and takes its tab name from the action command definition. Each
 * action found becomes an InteractiveLearningAnimationActionResultViewModel, so its command uses
 * the interactive-learning definition.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels
{
	public class InteractiveLearningAnimationActionsTabViewModel : AnimationActionsTabViewModelBase
	{
		public override string Name => AnimationActionCommandDefinition.Instance.DisplayName;

		public InteractiveLearningAnimationActionsTabViewModel(BrowserWindowViewModelBase window, string animationId, Locale locale)
			:base(window, animationId, KnownPictureLibraryIds.InteractiveLearning, locale)
		{
		}

		protected override AnimationActionResultViewModel CreateAnimationActionsResult(string caption, ISymbol image, int id)
		{
			return new InteractiveLearningAnimationActionResultViewModel(caption, image, id);
		}
	}
}
