/*
 * Edits the scroll movement size stored in a scroll command's parameters. It summarises the size
 * in words. Small, medium and large have fixed translated text. Any other size uses the enum's
 * generic translation.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class GenericScrollCommandParametersViewModel : CommandParametersViewModel
    {
        public ScrollMovementSize SelectedValue
        {
            get
            {
                return ScrollCommandDefinitionBase.GetMovementSize(Command.Model.Parameters);
            }
            set
            {
                ScrollCommandDefinitionBase.SetMovementSize(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(SelectedValue));
            }
        }

        [DependsOn(nameof(SelectedValue))]
        public override string Summary
        {
            get
            {
                switch (SelectedValue)
                {
                    case ScrollMovementSize.Small:
                        return StringTranslator.T("Scroll a small amount", "Web Browser Navigation Commands");

                    case ScrollMovementSize.Medium:
                        return StringTranslator.T("Scroll a medium amount", "Web Browser Navigation Commands");

                    case ScrollMovementSize.Large:
                        return StringTranslator.T("Scroll a large amount", "Web Browser Navigation Commands");

                    // Any size other than the three named ones falls back to the enum's generic
                    // translation.
                    default:
                        return EnumTranslator.GetTranslation(SelectedValue);
                }
            }
        }

        public GenericScrollCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // AddItem returns the editor, so its label can be set afterwards.
            var editor = AddItem(new ScrollMovementSizeCommandParameterEditorViewModel(() => SelectedValue));

            // The label is set only on the mobile app platform. Elsewhere the editor keeps its
            // default label.
            if (PlatformUtility.PlatformType == PlatformType.MobileApp)
            {
                editor.Label = StringTranslator.T("Movement amount", "Web Browser Navigation Commands");
            }
        }
    }
}
