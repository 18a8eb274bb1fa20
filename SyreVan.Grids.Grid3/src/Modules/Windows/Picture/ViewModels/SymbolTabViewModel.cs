/*
 * Provides the symbols tab of the picture browser, searching the locale's picture search service
 * and showing results and categories. The constructor resolves settings, creates the extra
 * buttons, the search bar and a category navigator rooted at the locale's category tree, then
 * re-runs the search whenever the current category changes. Selecting the tab rebuilds the ordered
 * source list and searches again. The source order also sets how results are grouped and which
 * categories are shown. Choosing an item checks the licence and applies the chosen skin tone
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Diagnostics.Tracing;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels;

public class SymbolTabViewModel : PictureSearchTabViewModelBase {
	public override string Name => Translation.StringTranslator.T("Symbols", "Picture Browser Window");

	public override ViewModelBase AdditionalButtons => _additionalButtons;

	protected override IPictureSearchService SearchService => _locale.PictureSearch;

	protected override IPictureSearchSource[] SearchSources => _searchSources;

	private IPictureSearchSource[] _searchSources = Array.Empty<IPictureSearchSource>();

	private readonly PictureSearchSettings _searchSettings;

	private readonly ILocale _locale;

	private readonly PlatformFlowDirection _symbolDirection;

	private readonly bool _includeMyPictures;

	private readonly bool _searchGridPictures;

	private readonly bool _allowUnlicenced;

	private readonly SymbolTabWindowButtonsViewModel _additionalButtons;

	public SymbolTabViewModel(BrowserWindowViewModelBase parent, GridEditingContext editingContext, PictureSearchSettings searchSettings, ILocale locale, string text, bool includeMyPictures, bool searchGridPictures, bool allowUnlicenced)
		: base(parent) {
		_locale = locale;
		// Settings come from the argument first, then from the editing context's settings, then
		// from a new default object, so the field is never null.
		_searchSettings = searchSettings ?? editingContext?.Settings.PictureSearch ?? new PictureSearchSettings();
		_includeMyPictures = includeMyPictures;
		_searchGridPictures = searchGridPictures;
		_allowUnlicenced = allowUnlicenced;

		// Registered as a disposable so the buttons share this tab's lifetime.
		_additionalButtons = AddDisposable(new SymbolTabWindowButtonsViewModel(this, editingContext));

		// The locale's flow direction is looked up once and copied onto each result view model in
		// CreateSearchResultViewModel.
		_symbolDirection = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetFlowDirection(locale.Name);

		SearchBar = new SearchBarViewModel(this, true, text, false);
		CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(PictureCategoryResultViewModel.GetRoot(_locale)));
		// Runs after CategoryNavigator is assigned, because loading the history uses this tab's
		// navigator.
		CategoryNavigationHistory.LoadCategoryHistory(this);

		AddDisposableEventHandler(
			e => CategoryNavigator.CurrentCategoryChanged += e,
			e => CategoryNavigator.CurrentCategoryChanged -= e,
			OnCurrentCategoryChanged
		);
	}

	internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result) {
		if (result is PictureSearchResultViewModel picResult) {
			var image = picResult.Model.Image;
			// The licence check is skipped when unlicensed symbols are allowed; if the licence
			// message is shown, the choice is cancelled and the base handler never runs.
			if (!_allowUnlicenced && ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().ShowSymbolLicenceMessage(image)) {
				return Task.FromResult(BrowserItemChosenResult.Cancel);
			}
			// The symbol object is changed in place, and only when a tone was picked on this tab.
			if (image is LibrarySymbol librarySymbol && SkinTone != SkinTone.None) {
				librarySymbol.SkinTone = SkinTone;
			}
		}

		return base.BrowserItemChosen(result);
	}

	private void OnCurrentCategoryChanged(object sender, EventArgs e) {
		Search(true);
	}

	public override void OnTabSelected() {
		UpdateSearchSources();
	}

	internal void UpdateSearchSources() {
		string[] defaultNames = GridPictureSources.GetDefaultPictureSources();
		// Priority list: default source names first, then the user's search keys, all lower-cased.
		// IndexOf uses the first occurrence, so a duplicate key keeps its default position.
		var prioritisedSources = defaultNames.Concat(_searchSettings.PictureSearchKeys).Select<string, string>((name) => name.ToLower()).ToList<string>();
		// Drops My Pictures unless it is included. Drops grid picture libraries unless grid
		// pictures are searched, though Grid-type sources always pass that filter. Keeps only
		// listed names, ordered by list position; for example, defaults "a","b" plus key "c" give
		// a, b, c.
		_searchSources = (from s in (from s in (from s in _locale.PictureSearch.AvailableSources
					where _includeMyPictures || s is not MyPicturesPictureSearchSource
					select s).Where((IPictureSearchSource s) => _searchGridPictures || !GridPictureSources.GridPictureLibraries.Contains(s.Name.ToLower()) || s.SourceType == PictureSearchSourceType.Grid)
				where prioritisedSources.Contains(s.Name.ToLower())
				select s).OrderBy<IPictureSearchSource, int>((IPictureSearchSource s) => prioritisedSources.IndexOf(s.Name.ToLower()))
			select s).ToArray<IPictureSearchSource>();
		Search(true);
	}

	/// <summary>
	/// Results are grouped by source in _searchSources order, and results from unlisted sources are
	/// dropped. Keyword searches sort on a constant key, so the stable OrderBy keeps their incoming
	/// order; other searches sort by caption within each source.
	/// </summary>
	protected override List<PictureSearchResult> SortResults(List<PictureSearchResult> results, PictureSearchSourceType searchType) {
		return _searchSources.SelectMany<IPictureSearchSource, PictureSearchResult>((IPictureSearchSource source) => from result in results
			where result.SearchSource == source
			orderby searchType == PictureSearchSourceType.Keyword ? null : result.Caption
			select result).ToList<PictureSearchResult>();
	}

	protected override List<CategoryResultViewModelBase> CreateCategoryResultViewModels() {
		CategoryResultViewModelBase currentCategory = CategoryNavigator.CurrentCategory;
		// With no current category there is nothing to list, so null is returned.
		if (currentCategory == null) {
			return null;
		}
		return currentCategory.Model.Where<CategoryResultViewModelBase>((CategoryResultViewModelBase c) => IsMatch(c, SearchSources)).OrderBy<CategoryResultViewModelBase, string>((CategoryResultViewModelBase c) => c.Caption).ToList<CategoryResultViewModelBase>();
	}

	/// <summary>
	/// A category matches if any of its own sources is active or, recursively, any child category
	/// matches. A missing key leaves categorySources null.
	/// </summary>
	private bool IsMatch(CategoryResultViewModelBase category, IPictureSearchSource[] sources) {
		_locale.PictureCategories.TryGetValue(category.FullName, out var categorySources);
		return categorySources != null && categorySources.Any((IPictureSearchSource s) => sources.Contains(s)) || category.Model.Any((CategoryResultViewModelBase c) => IsMatch(c, sources));
	}

	/// <summary>
	/// A tone picked on this tab wins; otherwise the window's symbol setting is used.
	/// </summary>
	[DependsOn("SkinTone")]
	public SkinTone SettingSkinTone {
		get {
			if (_skinTone != SkinTone.None) {
				return _skinTone;
			}
			return base.Window.SymbolSettings.SkinTone;
		}
	}

	public SkinTone SkinTone {
		get {
			return this._skinTone;
		}
		set {
			this._skinTone = value;
			base.NotifyOfPropertyChange("SkinTone");
		}
	}

	private SkinTone _skinTone;

	protected override SearchResultViewModelBase CreateSearchResultViewModel(PictureSearchResult result) {
		// The cast assumes the base always builds a PictureSearchResultViewModel for picture
		// results.
		var resultVM = (PictureSearchResultViewModel)base.CreateSearchResultViewModel(result);
		resultVM.SymbolDirection = _symbolDirection;
		return resultVM;
	}
}
