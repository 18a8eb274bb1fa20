/*
 * Window for editing one piece of text with its grammar details. It builds a write-command editing
 * view model, fills in the text, part of speech, person, number and gender, adds a single tab
 * using the locale's verber and nouner, and records that tab as selected.
 */
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels
{
    public class TextEditorWindowViewModel : BrowserWindowViewModelBase
    {
        public override string WindowTitle => StringTranslator.T("Edit Text", "Grid Editor");

        public override string WindowIcon => "\\Resources\\WindowIcons\\edit.png";

        public TextEditorWindowViewModel(
            TextBase text, PartOfSpeech partOfSpeech,
            string person, string number, string gender,
            GridEditingContext editingContext, Locale locale, bool showSymbols)
        {
            var textEditing = this.AddDisposable(
                new WriteCommandEditingViewModel(editingContext, this, showSymbols, locale));

            // These values are set before the tab is built because the tab's constructor reads
            // HasText to choose its initial selection.
            textEditing.Text = text;
            textEditing.PartOfSpeech = partOfSpeech;
            textEditing.Person = person;
            textEditing.Number = number;
            textEditing.Gender = gender;

            this.Tabs.Items.Add(
                this.AddDisposable(
                    new TextEditorTabViewModel(this, textEditing,
                        locale.Verber, locale.Nouner)));

            BrowserTabHistory.SetSelectedTab(this);
        }
    }
}
