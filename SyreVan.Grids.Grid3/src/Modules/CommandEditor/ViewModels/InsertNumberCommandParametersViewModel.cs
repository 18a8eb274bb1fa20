/*
 * Lets the user pick one of the number characters supplied by InsertNumberCommandDefinition. The
 * choice is stored in the same character parameter that the insert-character commands use. Setting
 * Number raises no change notification.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class InsertNumberCommandParametersViewModel : CommandParametersViewModel
    {
        public string Number
        {
            get
            {
                return InsertCharacterCommandDefinition.GetCharacter(Command.Model.Parameters);
            }
            set
            {
                InsertCharacterCommandDefinition.SetCharacter(Command.Model.Parameters, value);
            }
        }

        public InsertNumberCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            var definition = InsertNumberCommandDefinition.Instance;

            // The characters are requested with a null argument. Each one becomes an item whose
            // value and display text are both its ToString form.
            var items = definition.GetCharacters(null).Select(x => new ComboBoxStringItemViewModel(x.ToString(), x.ToString()));

            AddItem(new ComboBoxStringCommandParameterEditorViewModel(() => Number, items.ToObservableCollection()));
        }
    }
}
