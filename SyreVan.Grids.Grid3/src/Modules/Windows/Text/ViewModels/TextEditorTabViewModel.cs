/*
 * Write tab that hosts text editing together with a grammar panel. The tab holds one result item
 * and selects it only while the editing view model has text, following HasText changes. When the
 * grammar button is shown, panel visibility is saved in a static field as the tab is disposed and
 * restored when the next tab opens.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Translation;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Text.ViewModels
{
    public class TextEditorTabViewModel : BrowserTabViewModelBase, ITextEditingViewModel
    {
        public override string Name => StringTranslator.T("Write", "Grid Editor");

        public override bool CanScroll => false;

        /// <summary>
        /// Static, so shared by every instance: written when a tab with the grammar button is
        /// disposed and read when the next tab is built.
        /// </summary>
        private static bool _isSymbolisedGrammarVisible;
        private readonly ViewModelBase _additionalButtons;

        public GrammarCommandParametersViewModel GrammarPanel { get; private set; }

        public WriteCommandEditingViewModel TextEditing { get; private set; }

        GrammarEditingViewModel ITextEditingViewModel.TextEditing => this.TextEditing;

        public TextEditorTabViewModel(BrowserWindowViewModelBase window, WriteCommandEditingViewModel textEditing, Verber verber, Nouner nouner)
            : base(window)
        {
            this.TextEditing = textEditing;
            // Without the grammar button the panel is always visible; with it, visibility starts
            // from the last remembered value.
            this.GrammarPanel = this.AddDisposable(new GrammarCommandParametersViewModel(textEditing, verber, nouner)
            {
                IsGrammarVisible = !TextEditing.ShowGrammarButton || _isSymbolisedGrammarVisible,
            });

            if (this.TextEditing.ShowGrammarButton)
            {
                this._additionalButtons = new TextEditorAdditionalButtonsViewModel(this);
                this.AddDisposeAction(() => _isSymbolisedGrammarVisible = this.GrammarPanel.IsGrammarVisible);
            }

            var result = new TextEditorResult(textEditing);
            this.Items.Add(result);

            textEditing.AddPropertyChangedEventHandler(() => textEditing.HasText, this.OnHasTextChanged);
            // Called once right after subscribing so the selection matches the text already
            // present at construction, not only later changes.
            this.OnHasTextChanged(this, textEditing.HasText);
        }

        private void OnHasTextChanged(object sender, bool hasText)
        {
            // Items[0] is the only item, added in the constructor; no text leaves nothing
            // selected.
            this.SelectedItem = hasText ? this.Items[0] : null;
        }

        public override ViewModelBase AdditionalButtons => _additionalButtons;

        public bool IsGrammarVisible
        {
            get => this.GrammarPanel.IsGrammarVisible;
            set
            {
                this.GrammarPanel.IsGrammarVisible = value;
                this.NotifyOfPropertyChange(nameof(IsGrammarVisible));
            }
        }

        /// <summary>
        /// DependsOn ties this label to IsGrammarVisible, so that property's change notification
        /// also refreshes the show or hide text.
        /// </summary>
        [DependsOn(nameof(IsGrammarVisible))]
        public string ShowHideGrammarText
        {
            get
            {
                return !this.IsGrammarVisible
                    ? StringTranslator.T("Show _Grammar", "Grid Editor")
                    : StringTranslator.T("Hide _Grammar", "Grid Editor");
            }
        }
    }
}
