/*
 * Editor for a command that resets the activation order to a chosen start value. It supplies the
 * base class's Order from the model parameters, and the summary quotes that number.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Translation;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class ResetActivationOrderCommandParametersViewModel : ActivationCommandParametersViewModelBase
    {
        public override int Order
        {
            get => ResetActivationOrderCommandDefinition.GetActivationOrder(Command.Model.Parameters);
            set
            {
                ResetActivationOrderCommandDefinition.SetActivationOrder(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Order));
            }
        }

        [DependsOn(nameof(Order))]
        public override string Summary => string.Format(StringTranslator.T("Reset activation order to '{0}'", "Grid Editor"), Order);

        public ResetActivationOrderCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            // The order combo box comes from the base class, which binds it to the Order override
            // above.
            AddOrderComboBox(command, StringTranslator.T("Start activation order: ", "Grid Editor"));
        }
    }
}
