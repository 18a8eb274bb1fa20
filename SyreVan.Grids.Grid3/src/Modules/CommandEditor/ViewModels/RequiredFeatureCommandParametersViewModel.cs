/*
 * Edits which platform feature must be available for the command's cell to show. The feature is
 * stored in the model parameters through RequiredFeatureCommandDefinition, and the summary text is
 * built from its translated name.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class RequiredFeatureCommandParametersViewModel : CommandParametersViewModel
    {
        public RequiredFeatureCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // Only WayFinder gets a "Feature" label; on every other platform the editor is added
            // with a null label.
            var label = PlatformUtility.PlatformType == PlatformType.WayFinder ? StringTranslator.T("Feature", "Grid Editor") : null;
            AddItem(new PlatformFeatureCommandParameterEditorViewModel(() => RequiredFeature), label);
        }

        /// <summary>
        /// Because of DependsOn, a change to RequiredFeature also signals a change to Summary.
        /// </summary>
        [DependsOn(nameof(RequiredFeature))]
        public override string Summary
        {
            get => string.Format(StringTranslator.T("Show only when {0} is available", "Grid Editor"), EnumTranslator.GetTranslation(RequiredFeature));
        }

        public PlatformFeature RequiredFeature
        {
            get => RequiredFeatureCommandDefinition.GetPlatformFeature(Command.Model.Parameters);
            set
            {
                RequiredFeatureCommandDefinition.SetPlatformFeature(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(RequiredFeature));
            }
        }
    }
}
