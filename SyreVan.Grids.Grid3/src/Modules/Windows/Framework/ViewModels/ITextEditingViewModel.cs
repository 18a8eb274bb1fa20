/*
 * Text-editing view model contract: a grammar panel, a grammar editing model, a settable grammar
 * visibility flag and its show/hide text.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public interface ITextEditingViewModel
    {
        GrammarCommandParametersViewModel GrammarPanel { get; }
        GrammarEditingViewModel TextEditing { get; }

        bool IsGrammarVisible { get; set; }

        string ShowHideGrammarText { get; }
    }
}
