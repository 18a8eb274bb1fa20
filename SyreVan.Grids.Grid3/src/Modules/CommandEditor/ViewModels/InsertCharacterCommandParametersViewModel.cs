/*
 * Edits the single character written by the insert-letter and insert-punctuation commands. A
 * change updates the parameters, refreshes the owner's programmatic caption and then notifies the
 * UI. The summary wording depends on which of the two definitions the command uses.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Translation;
using System;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class InsertCharacterCommandParametersViewModel : CommandParametersViewModel
    {
        public string SelectedValue
        {
            get
            {
                return InsertCharacterCommandDefinition.GetCharacter(Command.Model.Parameters);
            }
            set
            {
                InsertCharacterCommandDefinition.SetCharacter(Command.Model.Parameters, value);
                // The owner's caption is refreshed here because the stored character has just
                // changed.
                Command.EditingContext.CommandListOwner.RefreshProgrammaticCaption();
                NotifyOfPropertyChange(nameof(SelectedValue));
            }
        }

        [DependsOn(nameof(SelectedValue))]
        public override string Summary
        {
            get
            {
                // An empty or missing character falls back to the base summary before the
                // definition is checked.
                if (string.IsNullOrEmpty(SelectedValue))
                {
                    return base.Summary;
                }

                if (Command.Model.CommandDefinition == InsertLetterCommandDefinition.Instance)
                {
                    return string.Format(StringTranslator.T("Write letter '{0}'", "Workspace"), SelectedValue);
                }
                else if (Command.Model.CommandDefinition == InsertPunctuationCommandDefinition.Instance)
                {
                    return string.Format(StringTranslator.T("Write punctuation '{0}'", "Workspace"), SelectedValue);
                }

                // Reached when a character is set but the definition is neither of the two insert
                // commands. Any other definition that uses this view model throws here.
                throw new NotImplementedException();
            }
        }

        public InsertCharacterCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // MaxLength 1 keeps the text box to one character.
            AddItem(new TextBoxCommandParameterEditorViewModel(() => SelectedValue)
            {
                MaxLength = 1,
            });
        }
    }
}
