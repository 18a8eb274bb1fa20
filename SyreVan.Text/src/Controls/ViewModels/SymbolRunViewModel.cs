using SyreVan.Common;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using System;

namespace SyreVan.Text.Controls.ViewModels
{
	/// <summary>
	/// Provides a view model for the symbol and text contents of a single symbol. Use the <c>SymbolRun.</c> <see cref="SymbolRun.Symbol" /> property to set the contents of this 
	/// object model. A symbol run must have a symbol before it can have text content.
	/// </summary>
	public class SymbolRunViewModel : SymbolTextViewModelBase, IHighlightable
	{
        private bool _isSymbolSelected;
        private bool _isLeftPaddingSelected;
        private bool _isRightPaddingSelected;
        private bool _isHighlighted;
        private ISymbol _symbol;
        private int _paragraphLine = -1;

		public SymbolRunViewModel(SymbolRun symbolRun,
                                  SymbolTextBlockViewModel parent) : base(symbolRun, parent)
		{
            AddDisposableEventHandler(
                e => symbolRun.SymbolChanged += e,
                e => symbolRun.SymbolChanged -= e,
                OnSymbolChanged);

            AddDisposeAction(DetachSkinToneChangedListener);

            Symbol = ModelSymbolRun.Symbol;
		}

        private void OnSymbolChanged(object sender, EventArgs e)
        {
            Symbol = ModelSymbolRun.Symbol;
        }

        private SymbolRun ModelSymbolRun
        {
            get
            {
                return (SymbolRun)ModelObject;
            }
        }

        private void DetachSkinToneChangedListener()
        {
            if (_symbol != null)
            {
                _symbol.SkinToneChanged -= OnSymbolChanged;
            }
        }

        /// <summary>
        /// Gets or sets the ISymbol from the text object model that this view model represents.
        /// </summary>
        public ISymbol Symbol
        {
            get
            {
                return _symbol;
            }
            private set
            {
                DetachSkinToneChangedListener();

                _symbol = value;

                if (_symbol != null)
                {
                    _symbol.SkinToneChanged += OnSymbolChanged;
                }

                NotifyOfPropertyChange("Symbol");
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the symbol is selected. This is used to inform the view whether to highlight the symbol (e.g. shade the background)
		/// </summary>
		public bool IsSymbolSelected
		{
			get
			{
				return _isSymbolSelected;
			}
			set
			{
				if (_isSymbolSelected != value)
				{
					_isSymbolSelected = value;
					NotifyOfPropertyChange("IsSymbolSelected");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the left padding is in a selcted state. This is used to inform the view whether to highlight the left padding (e.g. shade the background)
		/// </summary>
		public bool IsLeftPaddingSelected
		{
			get
			{
				return _isLeftPaddingSelected;
			}
			set
			{
				if (_isLeftPaddingSelected != value)
				{
					_isLeftPaddingSelected = value;
					NotifyOfPropertyChange("IsLeftPaddingSelected");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the right padding is in a selcted state. This is used to inform the view whether to highlight the right padding (e.g. shade the background)
		/// </summary>
		public bool IsRightPaddingSelected
		{
			get
			{
				return _isRightPaddingSelected;
			}
			set
			{
				if (_isRightPaddingSelected != value)
				{
					_isRightPaddingSelected = value;
					NotifyOfPropertyChange("IsRightPaddingSelected");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text/symbol should be highlighted to visually an important part of the text.
        /// To be used by view to determine whether to highlight text.
        /// <see cref="SymbolTextBlockViewModel.Highlight"/>
		/// </summary>
		public bool IsHighlighted
		{
			get
			{
				return _isHighlighted;
			}
			set
			{
				if (_isHighlighted != value)
				{
					_isHighlighted = value;
					NotifyOfPropertyChange("IsHighlighted");
				}
			}
		}

        public int ParagraphLine
        {
            get
            {
                return _paragraphLine;
            }
            set
            {
                if (_paragraphLine != value)
                {
                    _paragraphLine = value;
                    NotifyOfPropertyChange("ParagraphLine");
                }
            }
        }

        /// <summary>
        /// Dictates whether or not two parts of the word are need to be highlighted. For example, if occurrences of the work 'Cat' are to be highlighted
        /// within the sentence "My name is Catherine", then the word 'Cat' in both 'My name is Cat' and 'herine' must be highlit. In this case, it means
        /// that different parts of the word must be highlighted independently, otherwise 'en' would be highlighted within 'Catherine'.
        /// <see cref="SymbolTextBlockViewModel.Highlight"/>
        /// </summary>
        public bool HighlightMultipleParts { get; set; }

        public override void RemoveSelection()
        {
            IsLeftPaddingSelected = false;
            IsRightPaddingSelected = false;
            IsSymbolSelected = false;
        }
    }
}
