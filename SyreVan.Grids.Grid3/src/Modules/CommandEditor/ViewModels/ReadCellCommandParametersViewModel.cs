/*
 * Adds the editor rows for a command that reads a cell aloud: a wait choice, plus an audio
 * feedback voice checkbox on every platform except WayFinder. Neither property has a backing
 * field: each reads and writes the command's model parameters through static helpers, so those
 * parameters stay the only stored state. Each setter raises a change notification so bound editors
 * refresh.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    class ReadCellCommandParametersViewModel : CommandParametersViewModel
    {
        public CommandExecutionType Wait
        {
            get => SpeakNowCommandDefinitionBase.GetWait(Command.Model.Parameters);
            set
            {
                SpeakNowCommandDefinitionBase.SetWait(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(Wait));
            }
        }

        public bool UseAuditoryVoice
        {
            get => SpeakNowCommandDefinitionBase.GetUseAuditoryVoice(Command.Model.Parameters);
            set
            {
                SpeakNowCommandDefinitionBase.SetUseAuditoryVoice(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(UseAuditoryVoice));
            }
        }

        public ReadCellCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // The wait editor is always added and labelled through the returned item. The checkbox
            // is skipped on WayFinder, so there UseAuditoryVoice keeps whatever value the
            // parameters already hold.
            AddItem(new WaitCommandParameterEditorViewModel(() => Wait), 1).Label = StringTranslator.T(@"Wait for speech to finish", "Speech");
            if (PlatformUtility.PlatformType != PlatformType.WayFinder)
                AddItem(new CheckBoxCommandParameterEditorViewModel(() => UseAuditoryVoice), 2).Label = StringTranslator.T(@"Use audio feedback voice", "Speech");
        }
    }
}
