/*
 * Verb editor variant that adds an auto-caption checkbox to the shared verb settings and supplies
 * the verb part editor built from GetOptions. Its constructor passes the translated Unknown text
 * as the unknown-option caption for every category combo box.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class VerbMorphologyCommandParametersViewModel : VerbDataCommandParametersViewModel
    {
        public bool IsAutoCaption
        {
            get { return VerbMorphologyCommandDefinition.GetAutoCaption(Command.Model.Parameters); }
            set
            {
                // Stored first; then the grid editor, if one is open, rechecks whether the cell
                // caption may change, and only after that is the programmatic caption rebuilt.
                VerbMorphologyCommandDefinition.SetAutoCaption(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => IsAutoCaption);
                Command.EditingContext.GridEditor?.RefreshCanChangeCellCaption();
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
            }
        }

        public VerbMorphologyCommandParametersViewModel(CommandViewModel command)
            : base(command, StringTranslator.T("Unknown", "Verbs"), p => new VerbPartCommandParameterEditorViewModel(p, GetOptions(command)))
        {
            AddItem(new CheckBoxCommandParameterEditorViewModel(() => IsAutoCaption), StringTranslator.T("Display modified verb in cell label", "Verbs"), -1);
        }
    }
}
