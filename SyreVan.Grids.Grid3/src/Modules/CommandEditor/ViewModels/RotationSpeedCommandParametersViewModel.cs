/*
 * Editor for setting radar rotation speed, built on the set-value options editor. It supplies a
 * slider for the specific value, and its summary changes with the chosen option.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    class RotationSpeedCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
    {
        protected override CommandParameterEditorViewModelBase CreateSpecificValueParameterEditor(SetValueOptionCommandDefinition cmdDefinition)
        {
            // 2 and 250 are passed together with singular and plural "{0} second(s) per full
            // rotation" captions, and the final string argument is passed untranslated.
            return new NumberSliderCommandParameterEditorViewModel(() => SpecificValue, 2, 250, StringTranslator.T("{0} second per full rotation", "Grid Editor"), StringTranslator.T("{0} seconds per full rotation", "Grid Editor"), false, @"Infinite");
        }

        public RotationSpeedCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
        }

        [DependsOn(nameof(SpecificValue), nameof(Option))]
        public override string Summary
        {
            get
            {
                // Increase and Decrease return fixed text. Every other option falls to the default
                // and prints SpecificValue, so the summary reads "Set radar rotation speed to 10
                // seconds per rotation" when SpecificValue is 10.
                switch (Option)
                {
                    case SetValueOptions.Increase: return StringTranslator.T("Increase rotation speed", "Grid Editor");
                    case SetValueOptions.Decrease: return StringTranslator.T("Decrease rotation speed", "Grid Editor");
                    default: return string.Format(StringTranslator.T("Set radar rotation speed to {0} seconds per rotation", "Grid Editor"), SpecificValue);
                }
            }
        }
    }
}
