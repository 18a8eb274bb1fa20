/*
 * View models for the word list editor. WordEditingViewModel ties a grammar-editing panel to the
 * selected word list item: edits to the text, picture and grammar fields are written into that
 * item, and TextChanged is raised. The event's flags tell listeners whether a change is a preview
 * and whether it comes from switching the selection. Setting SelectedItem loads the item's text
 * into Text and refreshes every grammar property. Symbol edit actions report back through a
 * callback that updates the item they were created for. The sidebar and extra-buttons view models
 * only hold their owning tab, and the sidebar also holds an enabled flag.
 */
using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridEditor;
using SyreVan.Grids.Storage.PlugIns.Verb.Vocabulary;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.EditActions;
using SyreVan.Text;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Grids.Grid3.Framework.Services.Audio;
using SyreVan.Controls;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.EditActions;
using SyreVan.Text.ObjectModel;
using System.Windows.Input;
using SyreVan.Grids.Storage.Grid3.Core;
using SyreVan.Controls.ViewModels;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;

namespace SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels
{
    /// <summary>
    /// Carries two flags: IsPreview is true only for a previewed symbol change, and
    /// IsChangingSelectedItem is true when the text changed because another item was selected.
    /// </summary>
    public class WordEditorTextChangedEventArgs : EventArgs
    {
        public bool IsPreview { get; }
        public bool IsChangingSelectedItem { get; }

        public WordEditorTextChangedEventArgs(bool isPreview, bool isChangingSelectedItem)
        {
            IsPreview = isPreview;
            IsChangingSelectedItem = isChangingSelectedItem;
        }
    }

    public class WordEditingViewModel : GrammarEditingViewModel
    {
        public event EventHandler<WordEditorTextChangedEventArgs> TextChanged;

        private ICommand _extraButtonCommand;
        private WordListItemViewModel _selectedItem;

        public override bool ShowSymbolGallery => true;

        public WordEditingViewModel(GridEditingContext editingContext, BrowserWindowViewModelBase parent, ILocale locale) 
            : base(editingContext, parent, editingContext.Settings.ShowSymbols, locale)
        {
        }

        /// <summary>
        /// With symbols hidden, the whole text of the symbol text box's document is used rather
        /// than the base class's selection.
        /// </summary>
        protected override string GetSelectedText()
        {
            return !this.ShowSymbols
                ? SymbolTextBoxViewModel.Document.Text
                : base.GetSelectedText();
        }

        /// <summary>
        /// When the change comes from a selection switch, nothing is written back to the item, but
        /// listeners still get the event with that flag set.
        /// </summary>
        protected override void CurrentItemTextChanged(bool isChangingSelectedItem)
        {
            if (!isChangingSelectedItem && SelectedItem != null)
            {
                SelectedItem.FullText = Text;
                // BestCellPicture is applied with false here, while OverrideBestSymbol passes
                // true.
                SelectedItem.SetImageSymbol(BestCellPicture, false);
            }

            TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(false, isChangingSelectedItem));
        }

        /// <summary>
        /// Callback given to ChangeSymbolEditAction. The item is the one captured when the action
        /// was created, so it may no longer be selected. In that case it is still updated, but no
        /// TextChanged is raised.
        /// </summary>
        private void CurrentItemSymbolChanged(WordListItemViewModel item, ISymbol symbol, bool isPreview)
        {
            if (item == null)
            {
                return;
            }

            item.FullText = Text;
            item.SetImageSymbol(BestCellPicture, false);

            if (SelectedItem == item)
            {
                TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(isPreview, false));
            }
        }

        protected override EditAction<IGridViewModel> CreateChangeSymbolEditAction(GridEditingContext context, ISymbol symbol)
        {
            var controller = this.SymbolTextBoxViewModel.Controller;
            // SelectedItem is captured now, so the action keeps its target even if the selection
            // later changes.
            return new ChangeSymbolEditAction(controller, context, SelectedItem, symbol, CurrentItemSymbolChanged);
        }

        public override bool CanChangePicture => !string.IsNullOrEmpty(SelectedText);
        public override string ExtraButtonImageSource => "/Modules/GridEditor/Resources/LeftArrow_32.png";
        public override string ExtraButtonText => StringTranslator.T("Use Picture For Cell", "Word List Editor");

        /// <summary>
        /// No command is offered while symbols are hidden. Once created, the command is cached, and
        /// its lambda reads the current symbol run each time it runs, not when it is created.
        /// </summary>
        public override ICommand ExtraButtonCommand
        {
            get
            {
                if (!ShowSymbols)
                    return null;
                
                return _extraButtonCommand ?? (_extraButtonCommand = new RelayCommand(() => OverrideBestSymbol(SymbolTextBoxViewModel.Controller.Context.CurrentSymbolRun.Symbol)));
            }
        }

        private void OverrideBestSymbol(ISymbol symbol)
        {
            if (SelectedItem != null)
                SelectedItem.SetImageSymbol(symbol, true);
        }

        /// <summary>
        /// If the locale's verber config turns off question forms, an item tagged Questions is
        /// shown as None, while its model keeps Questions.
        /// </summary>
        public override PartOfSpeech PartOfSpeech
        {
            get
            {
                if (_selectedItem != null)
                {
                    if (!_locale.Verber.Config.Options.UseQuestionForm && _selectedItem.Model.PartOfSpeech == PartOfSpeech.Questions)
                    {
                        return PartOfSpeech.None;
                    }

                    return _selectedItem.Model.PartOfSpeech;
                }

                return PartOfSpeech.None;
            }
            // This setter and the Person, Number and Gender setters write straight into the
            // selected item's model, so they expect an item to be selected. Each raises
            // TextChanged with both flags false, then notifies the view.
            set
            {
                _selectedItem.Model.PartOfSpeech = value;
                TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(false, false));
                NotifyOfPropertyChange("PartOfSpeech");
            }
        }

        public override string Person
        {
            get => _selectedItem == null ? string.Empty : _selectedItem.Model.Person;
            set
            {
                _selectedItem.Model.Person = value;
                TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(false, false));
                NotifyOfPropertyChange("Person");
            }
        }

        public override string Number
        {
            get => _selectedItem == null ? string.Empty : _selectedItem.Model.Number;
            set
            {
                _selectedItem.Model.Number = value;
                TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(false, false));
                NotifyOfPropertyChange("Number");
            }
        }

        public override string Gender
        {
            get => _selectedItem == null ? string.Empty : _selectedItem.Model.Gender;
            set
            {
                _selectedItem.Model.Gender = value;
                TextChanged?.Invoke(this, new WordEditorTextChangedEventArgs(false, false));
                NotifyOfPropertyChange("Gender");
            }
        }

        public WordListItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Assigning the same item again does nothing, so no notifications are raised.
                if (_selectedItem == value)
                    return;

                _selectedItem = value;

                // Clearing the selection sets Text to null.
                Text = _selectedItem?.FullText;

                // The grammar getters read _selectedItem, so all four must be refreshed whenever
                // it changes.
                NotifyOfPropertyChange("PartOfSpeech");
                NotifyOfPropertyChange("Person");
                NotifyOfPropertyChange("Number");
                NotifyOfPropertyChange("Gender");

                NotifyOfPropertyChange("SelectedItem");
            }
        }
    }

    public class WordListAdditionalButtonsViewModel : AdditionalButtonsViewModelBase<WordListEditorTabViewModelBase>
    {
        public WordListAdditionalButtonsViewModel(WordListEditorTabViewModelBase owner) : base(owner)
        {
        }
    }

    /// <summary>
    /// Sidebar state for a word list tab. IsEnabled starts true, and its setter raises a
    /// notification on every assignment, even when the value is unchanged.
    /// </summary>
    public class WordListCustomSidebarViewModel : ViewModelBase
    {
        public WordListEditorTabViewModelBase Owner { get; }

        private bool _isEnabled;
        public WordListCustomSidebarViewModel(WordListEditorTabViewModelBase owner)
        {
            Owner = owner;
            _isEnabled = true;
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyOfPropertyChange("IsEnabled");
            }
        }
    }
}
