/*
 * Editable list view models for per-language word lists in user settings. TextItemListViewModel
 * edits a Collection<string> fetched per language by a delegate and stores entries in lowercase.
 * TextReplacementViewModel edits a TextReplacementDictionary that maps a word to its replacement.
 * Both constructors call OnSelectedLanguageChanged themselves to fetch the current language's
 * store. Both override it to swap that store before the base reloads items, and their create and
 * remove overrides write to the store directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Views;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class TextItemListViewModel : EditableListViewModel<TextItemViewModel>
{
    #region Fields

    /// <summary>
    /// Store for the current language; null until a language is loaded, which keeps the add command
    /// disabled.
    /// </summary>
    private Collection<string> _items;
    private readonly Func<UserLanguage, Collection<string>> _getItems;
    private string _text;

    #endregion
    #region Base implementations

    public override string Name { get; }
    public override string AddCommandText { get; }
    public override string RemoveCommandText { get; }
    public override string TextWatermark { get; }

    /// <summary>
    /// Lowercases before storing, so "Hello" is kept as "hello", adds to both the store and Items,
    /// then clears the input; IsAddCommandEnabled ensures Text is non-blank here.
    /// </summary>
    protected override TextItemViewModel CreateItem()
    {
        // Create...
        string text = Text.ToLower();
        _items.Add(text);
        var result = new TextItemViewModel(text);
        Items.Add(result);

        // Clear text...
        Text = string.Empty;

        return result;
    }

    protected override void RemoveSelectedItem()
    {
        // Only the backing collection is changed here, matched by the item's text.
        _items.Remove(SelectedItem.Text);
    }

    protected override bool IsAddCommandEnabled()
    {
        // Rejects blank input and case-insensitive duplicates: with "dog" stored, "DOG" cannot be
        // added.
        return _items != null && !string.IsNullOrWhiteSpace(Text) && !_items.Contains(Text.ToLower());
    }

    protected static IEnumerable<TextItemViewModel> CreateViewModels(IEnumerable<string> models)
    {
        return models.Select(p => new TextItemViewModel(p));
    }

    #endregion
    #region Constructor

    /// <summary>
    /// The base receives a loader that turns a language's strings into item view models.
    /// </summary>
    public TextItemListViewModel(SettingsWindowViewModelBase parent, Func<UserLanguage, Collection<string>> getItems, string name, string addCommandText, string removeCommandText, string textWatermark)
        : base(parent, l => CreateViewModels(getItems(l)))
    {
        _getItems = getItems;
        Name = name;
        AddCommandText = addCommandText;
        RemoveCommandText = removeCommandText;
        TextWatermark = textWatermark;

        // Load initial items (language already loaded when passing to this base class so we can't use OnSelectedLanguageChanged like normal)...
        OnSelectedLanguageChanged(this, parent.Languages.Selected);

        // List ordering...
        SortedItems.AddSortDescription<TextItemViewModel, string>(x => x.Text, true);
    }

    #endregion
    #region Language

    /// <summary>
    /// The null check lets the call pass before the delegate is assigned; the store is replaced
    /// before the base runs so both refer to the same language.
    /// </summary>
    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        // Update items collections...
        if (_getItems != null)
        {
            _items = _getItems(e);
        }
            
        base.OnSelectedLanguageChanged(sender, e);
    }

    #endregion
    #region Item properties

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            NotifyOfPropertyChange(() => Text);
        }
    }

    #endregion
}

#region Item view-models

/// <summary>
/// Display wrapper for one word that raises a notification when its text changes.
/// </summary>
public class TextItemViewModel : ViewModelBase
{
    private string _text;

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            NotifyOfPropertyChange(() => Text);
        }
    }

    public TextItemViewModel(string text)
    {
        Text = text;
    }
}

/// <summary>
/// Adds the replacement text shown alongside the word.
/// </summary>
public class TextReplacementItemViewModel : TextItemViewModel
{
    private string _replacement;

    public TextReplacementItemViewModel(string text, string replacement) : base(text)
    {
        Replacement = replacement;
    }

    public string Replacement
    {
        get { return _replacement; }
        set
        {
            _replacement = value;
            NotifyOfPropertyChange(() => Replacement);
        }
    }
}

#endregion
#region Text replacement

public abstract class TextReplacementViewModel : EditableListViewModel<TextReplacementItemViewModel>
{
    #region Fields

    private TextReplacementDictionary _dictionary;
    private readonly Func<UserLanguage, TextReplacementDictionary> _getDictionary;

    #endregion
    #region Base implementations

    /// <summary>
    /// The loader passed to the base reads parent.Languages.Selected instead of its own language
    /// argument.
    /// </summary>
    protected TextReplacementViewModel(BrowserWindowViewModelBase parent, Func<UserLanguage, TextReplacementDictionary> getDictionary)
        : base(parent, l => getDictionary(parent.Languages.Selected).Select(p => new TextReplacementItemViewModel(p.Text, p.Replacement)))
    {
        _getDictionary = getDictionary;

        // Load initial items (language already loaded when passing to this base class so we can't use OnSelectedLanguageChanged like normal)...
        OnSelectedLanguageChanged(this, parent.Languages.Selected);

        // List ordering...
        SortedItems.AddSortDescription<TextReplacementItemViewModel, string>(x => x.Text, true);
    }

    protected override TextReplacementItemViewModel CreateItem()
    {
        // Writes by the raw text, then reads back under NormaliseKey so the item shows the key as
        // stored. An item already holding that key gets its replacement updated instead of being
        // duplicated.
        _dictionary[Text] = Replacement;

        string key = _dictionary.NormaliseKey(Text);
        string value = _dictionary[key];

        var result = Items.FirstOrDefault(p => p.Text == key);
        if (result == null)
        {
            Items.Add(result = new TextReplacementItemViewModel(key, value));
        }
        else
        {
            result.Replacement = value; // Need to update existing in case of alternate case...
        }

        Text = string.Empty;
        Replacement = string.Empty;
        return result;
    }

    protected override void RemoveSelectedItem()
    {
        _dictionary.Remove(SelectedItem.Text);
    }

    protected override bool IsAddCommandEnabled()
    {
        // Also disabled when the trimmed replacement equals the normalised word, since that entry
        // would map a word to itself.
        return _dictionary != null && !string.IsNullOrWhiteSpace(Replacement) && !string.IsNullOrWhiteSpace(Text) && _dictionary.NormaliseKey(Text) != Replacement.Trim();
    }

    #endregion
    #region Language

    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        // Update dictionary...
        if (_getDictionary != null)
        {
            _dictionary = _getDictionary(e);
        }

        base.OnSelectedLanguageChanged(sender, e);
    }

    #endregion
    #region Word properties

    /// <summary>
    /// Each subclass supplies the placeholder text for its replacement box.
    /// </summary>
    public abstract string ReplacementWatermark { get; }

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            // Keeps only characters that Characters.IsAlphanumeric accepts, so punctuation and
            // spaces never reach the dictionary key; null stays null.
            _text = value == null ? null : new string(value.Cast<char>().Where(Characters.IsAlphanumeric).ToArray());
            NotifyOfPropertyChange(() => Text);
        }
    }

    private string _text;

    public string Replacement
    {
        get { return _replacement; }
        set
        {
            _replacement = value;
            NotifyOfPropertyChange(() => Replacement);
        }
    }

    private string _replacement;

    #endregion
}

#endregion
