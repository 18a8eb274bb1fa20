/*
 * Base for browser tabs that list the actions of one animation, taken from the symbol library
 * named by the scheme. Search collects library symbol ids that start with the animation id plus an
 * underscore. It reads a numeric action id from the end of each file name and asks the subclass,
 * through CreateAnimationActionsResult, to build each result. If nothing matches, it falls back to
 * ten numbered default images. Subclasses choose the scheme and the result type, whose
 * CreateCommand turns the action id into a command.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using SyreVan.Symbols;
using System.IO;
using SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels;
using SyreVan.Services;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels
{
	public abstract class AnimationActionsTabViewModelBase : Framework.ViewModels.BrowserTabViewModelBase
	{
		#region Construction
		private readonly Locale _locale;
		private readonly string _animationId;
		private readonly string _schemeName;

		public override bool CanScroll => false;

		#endregion

		#region Functionality
		public AnimationActionsTabViewModelBase(Framework.ViewModels.BrowserWindowViewModelBase window, string animationId, string schemeName, Locale locale)
			: base(window)
		{
			_locale = locale;
			_animationId = animationId;
			_schemeName = schemeName;
		}

		public override void OnTabSelected() => Search(true);

		protected override void Search(CancellationToken cancellationToken)
		{
			var results = new List<Framework.ViewModels.SearchResultViewModel<int>>();
			if(!string.IsNullOrEmpty(_animationId))
			{
				// The library is looked up by the scheme name in brackets, the same prefix used
				// below in each LibrarySymbol path.
				var library = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>().GetLibrary($"[{_schemeName}]");
				// Captions come from the locale's symbol-library picture source with the same
				// name, compared ignoring case. SingleOrDefault throws if more than one source
				// matches.
				var source = _locale.PictureSearch.AvailableSources.SingleOrDefault(s => s.SourceType == PictureSearchSourceType.SymbolLibrary && s.Name.Equals(_schemeName, StringComparison.OrdinalIgnoreCase)) as SymbolLibraryPictureSearchSource;
				if(library != null && source != null)
				{
					var ids = library.SymbolIds.Where(s => s.StartsWith(_animationId + "_"));
					foreach(var id in ids)
					{
						var fileName = Path.GetFileNameWithoutExtension(id);
						// Two trailing characters are tried first, then one. For "wave_12" the
						// action id is 12; for "wave_3", "_3" fails to parse and "3" gives 3.
						// Every id starts with a non-empty animation id and "_", so both Substring
						// calls stay in range.
						if(int.TryParse(fileName.Substring(fileName.Length - 2), out var animationId) || int.TryParse(fileName.Substring(fileName.Length - 1), out animationId))
						{
							var imageName = id + ".emf";
							var caption = source.CreatePictureSearchResult(imageName).Caption;
							caption = _locale.ChangeCase(caption, Casing.SentenceCase);

							results.Add(CreateAnimationActionsResult(caption, new LibrarySymbol($"[{_schemeName}]{imageName}"), animationId));
						}
					}
				}
			}
			if(!results.Any())
			{
				//backward compatibility, Animation Actions are independent of the symbol library
				results.AddRange(Enumerable.Range(1, 10).Select(id => CreateAnimationActionsResult(id.ToString(), new LibrarySymbol($"[GRID3X]{id.ToString()}.wmf"), id)));
			}

			// Sorting is by caption text, so in the fallback "10" comes before "2".
			ResultPanel.Add(cancellationToken, results.OrderBy(c => c.Caption), hideIfEmpty: true, showTransition: false);
		}

		protected abstract AnimationActionResultViewModel CreateAnimationActionsResult(string caption, ISymbol image, int id);
		#endregion
	}

	public abstract class AnimationActionResultViewModel : Framework.ViewModels.SearchResultViewModel<int>
	{

		/// <summary>
		/// The model is the integer action id that CreateCommand writes into the command.
		/// </summary>
		public AnimationActionResultViewModel(string caption, ISymbol image, int id)
			: base(caption, image, id)
		{
		}

		public abstract Grids.Storage.Grid3.Common.Command CreateCommand();
	}
}
