/*
 * Produces the summary text for a device volume command from the Option and SpecificValue held by
 * the base class. Cycle, increase and decrease get fixed text. Any other option shows the specific
 * value.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    internal class DeviceVolumeCommandParametersViewModel : SetValueOptionsCommandParametersViewModel
    {
        [DependsOn(nameof(SpecificValue), nameof(Option))]
        public override string Summary
        {
            get
            {
                switch (Option)
                {
                    case SetValueOptions.Cycle:
                        return string.Format(StringTranslator.T("Cycle volume", "Grid Editor"));

                    case SetValueOptions.Increase:
                        return StringTranslator.T("Increase volume", "Grid Editor");

                    case SetValueOptions.Decrease:
                        return StringTranslator.T("Decrease volume", "Grid Editor");

                    // Covers every option other than the three above, including setting a specific
                    // value. For example, 40 gives "Set volume to 40".
                    default:
                        return string.Format(StringTranslator.T("Set volume to {0}", "Grid Editor"), SpecificValue);
                }
            }
        }

        public DeviceVolumeCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
        }
    }
}
