/*
 * Holds the grammatical attributes (part of speech, person, number and gender) that a text-editing
 * view model edits alongside its text. Each setter raises a change notification so bound views
 * refresh. The locale passed in is kept for subclasses and is read on every PartOfSpeech get, so
 * the question part of speech is reported only while that locale's verb configuration has question
 * forms turned on.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Storage.PlugIns.Framework.Actions;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;


namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

public abstract class GrammarEditingViewModel : TextEditingViewModel, IGrammarTextEditing
{
    protected ILocale _locale;
    PartOfSpeech _partOfSpeech = PartOfSpeech.None;
    /// <summary>
    /// Person, Number and Gender start as empty strings, not null, and their setters notify even
    /// when the value is unchanged.
    /// </summary>
    string _person = string.Empty;
    string _number = string.Empty;
    string _gender = string.Empty;

    protected GrammarEditingViewModel(GridEditingContext editingContext, BrowserWindowViewModelBase parent,
        bool showSymbols, ILocale locale)
        : base(editingContext, parent, showSymbols)
    {
        _locale = locale;
    }

    public virtual PartOfSpeech PartOfSpeech
    {
        // A stored Question reads as None while UseQuestionForm is off, but the field keeps
        // Question, so turning the option back on shows it again without setting the property
        // again.
        get { return (_locale.Verber.Config.Options.UseQuestionForm || _partOfSpeech != PartOfSpeech.Question) ? _partOfSpeech : PartOfSpeech.None; }
        set
        {
            _partOfSpeech = value;
            NotifyOfPropertyChange("PartOfSpeech");
        }
    }

    public virtual string Person
    {
        get { return _person; }
        set
        {
            _person = value;
            NotifyOfPropertyChange("Person");
        }
    }

    public virtual string Number
    {
        get { return _number; }
        set
        {
            _number = value;
            NotifyOfPropertyChange("Number");
        }
    }

    public virtual string Gender
    {
        get { return _gender; }
        set
        {
            _gender = value;
            NotifyOfPropertyChange("Gender");
        }
    }
}
