using SyreVan.Grids.Grid3.Modules.Windows.Framework.Contracts;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel;
using System.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

/// <summary>
/// Defines the minimal interface required by the PartOfSpeechPickerControl, 
/// so it can work with a variety of parent editors that might want to customise the behavior of the picker.
/// </summary>
public interface IGrammarTextEditing : INotifyPropertyChanged
{
    /// <summary>
    /// The text to edit
    /// </summary>
    TextBase Text { get; }

    /// <summary>
    /// The selected text (within the text property)
    /// </summary>
    string SelectedText { get; }

    /// <summary>
    /// Fragment for the part of speech of the selected text
    /// </summary>
    PartOfSpeech PartOfSpeech { get; set; }

    /// <summary>
    /// Fragment for the person property of the selected text
    /// </summary>
    public string Person { get; set; }

    /// <summary>
    /// Fragment for the number property of the selected text
    /// </summary>
    public string Number { get; set; }

    /// <summary>
    /// Fragment for the gender property of the selected text
    /// </summary>
    public string Gender { get; set; }
}
