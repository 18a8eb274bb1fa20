/*
 * Exposes a paragraph model to the view, relaying its TextAlignment and deciding whether its
 * symbols are shown. The constructor subscribes to the paragraph's TextChanged and PropertyChanged
 * and to the block view model's PropertyChanged, passing both subscribe and unsubscribe lambdas. A
 * text change, or a change of the block's ShowSymbols, recomputes ShowSymbols through
 * OnShowSymbolsChanged.
 */
using SyreVan.Text.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Text.Controls.ViewModels
{
	/// <summary>
	/// Provides view model for paragraph.
	/// </summary>
	public class ParagraphViewModel : SymbolTextViewModelBase
	{
        private bool _showSymbols = true;
        private readonly Paragraph _paragraph;

        public bool ShowSymbols
        {
            get
            {
                return _showSymbols;
            }

            set
            {
                // No event is raised when a recomputation yields the same value.
                if (_showSymbols != value)
                {
                    _showSymbols = value;
                    NotifyOfPropertyChange("ShowSymbols");
                }
            }
        }

        public TextAlignment TextAlignment
        {
            get
            {
                return _paragraph.TextAlignment;
            }
        }

        public ParagraphViewModel(Paragraph paragraph,
                                  SymbolTextBlockViewModel parent) : base(paragraph, parent)
		{
            _paragraph = paragraph;

            AddDisposableEventHandler(
                e => _paragraph.TextChanged += e,
                e => _paragraph.TextChanged -= e,
                OnModelObjectTextChanged);

            AddDisposableEventHandler<PropertyChangedEventHandler>(
                e => _paragraph.PropertyChanged += e,
                e => _paragraph.PropertyChanged -= e,
                OnModelObjectPropertyChanged);

            AddDisposableEventHandler<PropertyChangedEventHandler>(
                e => SymbolTextBlockViewModel.PropertyChanged += e,
                e => SymbolTextBlockViewModel.PropertyChanged -= e,
                OnSymbolTextBlockViewModelPropertyChanged);

            // Runs once here so the initial value reflects the model and block rather than the
            // field default of true.
            OnShowSymbolsChanged();
        }

        private void OnModelObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TextAlignment")
            {
                NotifyOfPropertyChange(e.PropertyName);
            }
        }

        private void OnSymbolTextBlockViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowSymbols")
            {
                OnShowSymbolsChanged();
            }
        }

        private void OnModelObjectTextChanged(object sender, System.EventArgs e)
        {
            OnShowSymbolsChanged();
        }

        private void OnShowSymbolsChanged()
        {
            // True only when the block shows symbols and either the block is a
            // SymbolTextBoxViewModel or a child run has a symbol. Every child must be a SymbolRun,
            // since Cast throws otherwise.
            ShowSymbols = SymbolTextBlockViewModel.ShowSymbols && 
                                   (SymbolTextBlockViewModel is SymbolTextBoxViewModel ||
                                   ModelObject.Children.Cast<SymbolRun>().Any(s => s.Symbol != null));
        }
    }
}
