/*
 * Backs a settings tab for symbol preferences and for a per-language list of words paired with
 * chosen pictures. Skin tone, adult symbols, predict-only and Symoji mute write straight into the
 * injected SymbolSettings and raise change notifications. The word list lives in the selected
 * UserLanguage's MyPictures collection. OnSelectedLanguageChanged must run before Locale,
 * MyPictures, Search or the add and remove commands are used, because they all read
 * _languageSettings. Search rebuilds the result panel from that collection on a background task,
 * and the commands change the collection or the selected item, storing each new picture through
 * MyPictures.Add and Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji;
using SyreVan.Grids.Grid3.Modules.UserSettings.Models;
using SyreVan.Grids.Grid3.Modules.UserSettings.Views;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Views;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.Views;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class SymbolsViewModel : SettingsWindowLanguageTabViewModelBase
{
    #region Fields

    /// <summary>
    /// Shared settings object: every setter below writes into it directly, so changes take effect
    /// without a separate save step here.
    /// </summary>
    private readonly SymbolSettings _settings;
    /// <summary>
    /// Assigned only in OnSelectedLanguageChanged and null until then, so Locale and the commands
    /// that read it throw if used before a language is selected.
    /// </summary>
    private UserLanguage _languageSettings;
    /// <summary>
    /// Lazily resolved search source for the current locale, reset to null on a language change so
    /// the next read picks up the new locale's source.
    /// </summary>
    private MyPicturesPictureSearchSource _myPictures;
    private GalleryViewModel<Color> _skinToneColors;
    private ICommand _addCommand;
    private ICommand _removeCommand;
    private ICommand _changePictureCommand;
    private ICommand _editPictureCommand;

    #endregion
    #region Constructor

    public SymbolsViewModel(SettingsWindowViewModelBase parent, SymbolSettings settings) : base(parent)
    {
        _settings = settings;
    }

    #endregion
    #region Header

    public override string Name
    {
        get { return StringTranslator.T("Symbols", "Symbol Settings"); }
    }

    public override bool IsUserSettingsTab { get; } = true;
    public override string ImagePath { get; protected set; } = "symbolsIcon";
    public override bool IsSettingsTab { get; } = true;
    public override bool CanScroll => false;

    #endregion
    #region Language

    private Locale Locale => GridApp.Locales[_languageSettings.Language];

    #endregion
    #region Picture settings

    public string MyPicturesLabel
    {
        get { return StringTranslator.T("My pictures", "Symbol Settings"); }
    }

    public string MyPicturesDescription
    {
        get { return StringTranslator.T("Picture choices for specified words, such as photographs for friends or alternative symbols.", "Symbol Settings"); }
    }

    public MyPicturesPictureSearchSource MyPictures
    {
        // Single throws unless the locale offers exactly one MyPicturesPictureSearchSource.
        get { return _myPictures ?? (_myPictures = Locale.PictureSearch.AvailableSources.OfType<MyPicturesPictureSearchSource>().Single()); }
    }

    #endregion
    #region Symbol settings

    public GalleryViewModel<Color> SkinToneColors
    {
        // Built once and registered with AddDisposable; each swatch command sets SkinTone, and the
        // selection callback reports the current SkinTone as the only selected value.
        get { return _skinToneColors ?? (_skinToneColors = AddDisposable(GalleryFactory.CreateSkinToneGallery(value => new RelayCommand(() => SkinTone = value), () => new[] { SkinTone }))); }
    }

    public int ColorPickerWidth
    {
        get { return 230; }
    }

    public string SkinToneLabel
    {
        get { return StringTranslator.T("Symbol skin tone", "Symbol Settings"); }
    }

    public SkinTone SkinTone
    {
        get { return _settings.SkinTone; }
        set
        {
            _settings.SkinTone = value;
            NotifyOfPropertyChange(() => SkinTone);
        }
    }

    public string ShowAdultSymbolsLabel
    {
        get { return StringTranslator.T("Show adult symbols", "Symbol Settings"); }
    }

    public bool ShowAdultSymbols
    {
        get { return !_settings.Censored; }
        set
        {
            // Censored is stored inverted, and the same value goes to the static
            // SymbolResolver.CensorSymbols; the forced Search then rebuilds the panel under the
            // new setting.
            SymbolResolver.CensorSymbols = _settings.Censored = !value;
            NotifyOfPropertyChange(() => ShowAdultSymbols);
            Search(true);
        }
    }

    public bool CanPredictSymbols
    {
        // True when at least one available plug-in declares any workspace cell types.
        get { return GridApp.PlugInDefinitions.Any(plugInDef => plugInDef.IsPlugInAvailable && plugInDef.WorkspaceCellTypes.Count() > 0); }
    }

    public string PredictSymbolsOnlyLabel
    {
        get { return StringTranslator.T("Only predict words with symbols", "Symbol Settings"); }
    }

    public bool PredictSymbolsOnly
    {
        get { return _settings.PredictSymbolsOnly; }
        set
        {
            _settings.PredictSymbolsOnly = value;
            NotifyOfPropertyChange(() => PredictSymbolsOnly);
        }
    }

    public bool SupportsSymojiSounds
    {
        get { return GridApp.PlugInDefinitions.OfType<SymojiPlugInDefinition>().SingleOrDefault().IsPlugInAvailable; }
    }

    public string MuteSymojiSoundsLabel
    {
        get { return StringTranslator.T("Mute Symoji sounds", "Symbol Settings"); }
    }

    public bool MuteSymoji
    {
        get { return _settings.SymojiSoundsMuted; }
        set
        {
            _settings.SymojiSoundsMuted = value;
            NotifyOfPropertyChange(() => MuteSymoji);
        }
    }

    #endregion

    #region User pictures

    public string NewWordWatermark
    {
        get { return StringTranslator.T("Word", "Symbol Settings"); }
    }

    /// <summary>
    /// DependsOn re-raises NewWord whenever SelectedItem changes, so the word box follows the
    /// selection.
    /// </summary>
    [DependsOn("SelectedItem")]
    public string NewWord
    {
        get { return SelectedItem == null ? string.Empty : SelectedItem.Caption; }
        set
        {
            // Only text-replacement results are editable: the stored model text and the shown
            // caption are both updated, and for any other item only the notification fires.
            if (SelectedItem is SearchResultViewModel<TextReplacement> item)
            {
                item.Model.Text = value;
                item.SetCaption(value);
            }
            NotifyOfPropertyChange(() => NewWord);
        }
    }

    /// <summary>
    /// Set by the view; while null, FocusTextBox does nothing.
    /// </summary>
    public Action FocusTextBoxFunction { get; set; }

    public void FocusTextBox()
    {
        FocusTextBoxFunction?.Invoke();
    }

    public ICommand AddCommand
    {
        get
        {
            return _addCommand ?? (_addCommand = new RelayCommand(() =>
            {
                // Add and commit new word, but don't refresh after adding...
                var model = new TextReplacement { Text = string.Empty, Replacement = DefaultImageSymbol };
                // The word is committed to MyPictures at once with empty text and the default
                // symbol; ClearEmptyItems later removes entries that were never given text.
                _languageSettings.MyPictures.Add(model);

                // Added straight to Items instead of calling Search, so the blank entry stays in
                // place and selected; NoSearchResults is cleared because the list may have been
                // empty.
                var result = new SearchResultViewModel<TextReplacement>(string.Empty, new LibrarySymbol(model.Replacement), model);
                Items.Add(result);

                NoSearchResults = false;
                SelectedItem = result;
                FocusTextBox();
            }));
        }
    }

    /// <summary>
    /// Symbol reference given to each newly added word until a picture is chosen.
    /// </summary>
    public static string DefaultImageSymbol
    {
        get { return "[GRID3X]symbol.wmf"; }
    }

    public string RemoveLabel
    {
        get { return StringTranslator.T("Remove", "Symbol Settings"); }
    }

    public ICommand RemoveCommand
    {
        get
        {
            return _removeCommand ?? (_removeCommand = new DelegateCommand(
                () =>
                {
                    // Remove and commit word to settings, and refresh panel...
                    if (SelectedItem is SearchResultViewModel<TextReplacement> item && _languageSettings.MyPictures.Contains(item.Model))
                    {
                        // The Contains check means a selection not found in the collection just
                        // causes a refresh.
                        _languageSettings.MyPictures.Remove(item.Model);
                    }

                    // Rebuilding the panel from the collection drops the removed entry from the
                    // displayed list.
                    Search(true);
                },
                () => HasSelectedItem).WithNotifier(this, AddDisposable, x => x.HasSelectedItem));
        }
    }

    public string ChangePictureLabel
    {
        get { return StringTranslator.T("Change", "Symbol Settings"); }
    }

    public ICommand ChangePictureCommand
    {
        get
        {
            // Enabled only while an item is selected; WithNotifier re-evaluates on HasSelectedItem
            // changes. The caption is trimmed and lowercased to seed the browser, so " Dog "
            // searches for "dog".
            return _changePictureCommand ?? (_changePictureCommand = new DelegateCommand(
                async () =>
                {
                    // Update image symbol.
                    await ChangePictureInternal(SelectedItem.Caption.Trim().ToLower());
                },
                () => HasSelectedItem).WithNotifier(this, AddDisposable, x => x.HasSelectedItem));
        }
    }

    /// <summary>
    /// Nothing changes when the browser yields no symbol or the selection is no longer a
    /// text-replacement item.
    /// </summary>
    private async Task ChangePictureInternal(string text)
    {
        var symbol = await ChangePicture(text);
        if (symbol != null && SelectedItem is SearchResultViewModel<TextReplacement> item)
        {
            UpdateTextReplacementImage(item, symbol);
        }
    }

    public async Task<ISymbol> ChangePicture(string text)
    {
        // Merges the locale's available sources with the default search settings before opening
        // the browser, owned by Window.
        var searchSettings = PictureSearchSettings.CombineWithDefault(Locale.PictureSearch.AvailableSources);

        return await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowPictureBrowser(
            null, searchSettings, Locale, text, false, false, false, Window, true);
    }

    public ICommand EditPictureCommand
    {
        get
        {
            // Needs both a selection and a non-empty word, and the notifier watches both
            // properties.
            return _editPictureCommand ?? (_editPictureCommand = new DelegateCommand(
                () =>
                {
                    EditPicture();
                },
                () => HasSelectedItem && !string.IsNullOrEmpty(NewWord)).WithNotifier(this, AddDisposable, x => x.HasSelectedItem, x => x.NewWord));
        }
    }

    private void EditPicture()
    {
        // Repeats the guard because the method can be reached directly; a word is required since
        // MyPictures.Add stores the picture under it.
        if (!(SelectedItem is SearchResultViewModel<TextReplacement> item) || string.IsNullOrEmpty(item.Model.Text))
            return;

        var searchSettings = PictureSearchSettings.CombineWithDefault(Locale.PictureSearch.AvailableSources);
        // Unlike ChangePicture this call is synchronous; it opens the editor on the item's current
        // image, owned by Parent.
        var symbol = ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowPictureEditor(
            null, searchSettings, item.ImageSymbol, Colors.Black, Locale, false, Parent);

        if (symbol != null)
        {
            UpdateTextReplacementImage(item, symbol);
        }
    }

    public void UpdateTextReplacementImage(SearchResultViewModel<TextReplacement> item, ISymbol image)
    {
        // Add stores the image under the word and returns the replacement string kept in the
        // model; parsing that string back gives the same symbol Search would later show.
        item.Model.Replacement = MyPictures.Add(item.Model.Text, image);
        item.ImageSymbol = MyPictures.Parse(item.Model.Replacement);
    }

    /// <summary>
    /// Reloads the list each time the tab is shown.
    /// </summary>
    public override void OnTabSelected()
    {
        Search(true);
    }

    protected override void Search(CancellationToken cancellationToken)
    {
        // IsLoading is set before the task starts, and the task is not awaited, so Search returns
        // at once. With an empty collection only NoSearchResults is set and nothing is added.
        ResultPanel.IsLoading = true;
        Task.Run(() =>
        {
            // Return if no results...
            if (_languageSettings.MyPictures.Count == 0)
            {
                NoSearchResults = true;
                return;
            }

            // Add to panel, ordered and filtered...
            ResultPanel.Add(cancellationToken, _languageSettings.MyPictures.OrderBy(p => p.Text), p => new SearchResultViewModel<TextReplacement>(
                p.Text, MyPictures.Parse(p.Replacement), p));
        });
    }

    /// <summary>
    /// Swaps the language, drops the cached search source and refreshes the word box. Searching is
    /// skipped when this view model raised the change itself.
    /// </summary>
    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        _languageSettings = e;
        _myPictures = null;
        NotifyOfPropertyChange(() => NewWord);

        if (sender != this)
        {
            Search(true);
        }
    }

    public void ClearEmptyItems()
    {
        // ToList takes a snapshot first, because removing from MyPictures while enumerating the
        // Where query over it would break the enumeration.
        foreach (var emptyModel in _languageSettings.MyPictures.Where(t => string.IsNullOrEmpty(t.Text)).ToList())
        {
            _languageSettings.MyPictures.Remove(emptyModel);
        }
    }
    #endregion
}
