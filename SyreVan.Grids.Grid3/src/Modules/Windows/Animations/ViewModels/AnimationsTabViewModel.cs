/*
 * Lists the animations available in a scheme's animation library as browser results. Search runs
 * when the tab is selected and adds results straight to Items, sorted by caption. Nothing is added
 * when the scheme has no library.
 */
using System;
using System.Linq;
using System.Threading;
using SyreVan.Translation;
using SyreVan.Symbols;
using System.IO;
using SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels
{
	public class AnimationsTabViewModel : Framework.ViewModels.BrowserTabViewModelBase
	{
		#region Construction
		private string _schemeName;

		public override string Name => StringTranslator.T("Animation cell", "Live Cell Types");

		public override bool CanScroll => false;

		#endregion

		#region Functionality
		public AnimationsTabViewModel(Framework.ViewModels.BrowserWindowViewModelBase window, string schemeName)
			: base(window)
		{
			_schemeName = schemeName;
		}

		public override void OnTabSelected() => Search(true);

		protected override void Search(CancellationToken cancellationToken)
		{
			var library = AnimationSymbolLibrary.Instance(_schemeName);
			if(library != null)
			{
				Items.AddRange(AnimationSymbolLibrary.GetAnimationIds(library).Select(id => CreateAnimationResult(id, _schemeName)).OrderBy(r => r.Caption), false);
			}
		}

		private static AnimationSearchResultViewModel CreateAnimationResult(string id, string schemeName)
		{
			// The caption is the translated name without extension. The image lowercases the id
			// and strips its spaces before adding ".emf", and the model is the bare name. For
			// example, "Jump Up" gives the caption T("Jump Up"), the image "[scheme]jumpup.emf"
			// and the model "Jump Up".
			return new AnimationSearchResultViewModel(StringTranslator.T(Path.GetFileNameWithoutExtension(id), "Symbol Categories"), new LibrarySymbol($"[{schemeName}]" + id.Replace(" ", "").ToLower() + ".emf"), Path.GetFileNameWithoutExtension(id));
		}
		#endregion
	}

	/// <summary>
	/// Result whose model is the animation's name rather than a numeric id.
	/// </summary>
	class AnimationSearchResultViewModel : Framework.ViewModels.SearchResultViewModel<string>
	{

		public AnimationSearchResultViewModel(string caption, ISymbol image, string id)
			: base(caption, image, id)
		{
		}
	}

}
