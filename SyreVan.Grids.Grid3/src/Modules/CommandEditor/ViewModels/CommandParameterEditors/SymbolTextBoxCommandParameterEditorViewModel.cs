/*
 * Keeps a symbol text box and a TextBase parameter in step in both directions. Typing in the box
 * assigns the box's document to Value. A change of Value from elsewhere clears the box and inserts
 * a clone of the new value. Two flags stop each direction from setting off the other.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Text.ObjectModel;
using SyreVan.ComponentModel;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.TextProcessing;
using System.ComponentModel;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class SymbolTextBoxCommandParameterEditorViewModel : CommandParameterEditorViewModel<TextBase>
    {
        public SymbolTextBoxViewModel SymbolTextBoxViewModel { get; private set; }

        private bool _ignoreTextBoxChangedEvents;
        private bool _ignoreValueChangedEvents;

        public SymbolTextBoxCommandParameterEditorViewModel(Expression<Func<TextBase>> propertyExpression, TextProcessor textProcessor)
            : base(propertyExpression)
        {
            // The box gets its own new document and the given text processor, and is registered
            // with AddDisposable.
            SymbolTextBoxViewModel = AddDisposable(TextUtility.CreateBoxViewModel(new Document(forSentences: true), textProcessor));

            AddDisposableEventHandler(s => SymbolTextBoxViewModel.Document.TextChanged += s, h => SymbolTextBoxViewModel.Document.TextChanged -= h, OnTextChanged);
            AddDisposableEventHandler(s => PropertyChanged += s, h => PropertyChanged -= h, OnPropertyChanged);

            // Loads the starting value into the box. A null value leaves the box as it was
            // created.
            OnValueChanged();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (_ignoreTextBoxChangedEvents)
                return;

            // Suppresses the reload that this assignment's Value notification would trigger, so
            // the box is not cleared and refilled with its own text.
            _ignoreValueChangedEvents = true;
            Value = SymbolTextBoxViewModel.Document;
            _ignoreValueChangedEvents = false;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value" && !_ignoreValueChangedEvents)
                OnValueChanged();
        }

        private void OnValueChanged()
        {
            if (Value == null)
                return;

            // TextChanged events raised while this flag is set are ignored, so reloading the box
            // does not write back to Value.
            _ignoreTextBoxChangedEvents = true;

            SymbolTextBoxViewModel.Controller.Clear();
            SymbolTextBoxViewModel.Controller.Insert(Value.Clone());
            
            _ignoreTextBoxChangedEvents = false;
        }
    }
}
