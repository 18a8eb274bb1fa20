using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Text.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.Controls.ViewModels
{
    /// <summary>
    /// Provides a view model for the object model that represents a block of text. This object model only contains one document, which may contain multiple paragraphs.
    /// Otherwise more complex objects model may be needed that support multiple documents.
    /// </summary>
    public class SymbolTextBlockViewModel : ObservableBase
    {
        private DocumentViewModel _documentViewModel;
        private Document _document;
        private bool _showSymbols;
        private bool _showLayoutLines;
        private Color? _selectionBrush;
        private Color _highlightBrush;
        private readonly List<IHighlightable> _highlitViewModels = new List<IHighlightable>();

        public SymbolTextBlockViewModel(Document document)
        {
            _document = document;
            _highlightBrush = Colors.Red;
            ShowSymbols = true;
            AddDisposeAction(() => _documentViewModel?.Dispose());
        }

        private ParagraphViewModel _leadingParagraph;

        public ParagraphViewModel LeadingParagraph
        {
            get
            {
                return _leadingParagraph;
            }
 
            set
            {
                _leadingParagraph = value;
            }
        }

        [DependsOn("Document")]
        public DocumentViewModel DocumentViewModel
        {
            get
            {
                return _documentViewModel ?? (_documentViewModel = new DocumentViewModel(Document, this));
            }
        }

        protected virtual void OnDocumentChanged()
        {

        }

        /// <summary>
        /// Gets or sets the currently loaded document. This can be used to reset the contents of a view bound to this SymbolTextBlockViewModel
        /// </summary>
        public Document Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
                if (_documentViewModel != null)
                {
                    _documentViewModel.Dispose();
                }
                _documentViewModel = null;
                NotifyOfPropertyChange("Document");
                OnDocumentChanged();
            }
        }

        /// <summary>
        /// Gets/sets whether symbols should be shown in the view bound to this view model.
        /// </summary>
        public bool ShowSymbols
        {
            get
            {
                return _showSymbols;
            }

            set
            {
                if (_showSymbols != value)
                {
                    _showSymbols = value;
                    NotifyOfPropertyChange("ShowSymbols");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether layout lines should be shown in the view bound to this view model.
        /// </summary>
        public bool ShowLayoutLines
        {
            get
            {
                return _showLayoutLines;
            }

            set
            {
                _showLayoutLines = value;
                NotifyOfPropertyChange("ShowLayoutLines");
            }
        }

        /// <summary>
        /// Gets or sets the colour of text selection highlighting
        /// </summary>
        public Color? SelectionBrush 
        {
            get
            {
                return _selectionBrush;
            }
            set
            {
                _selectionBrush = value;
                NotifyOfPropertyChange("SelectionBrush");
            }
        }

        /// <summary>
        /// Gets or sets the colour of text highlighting.
        /// <see cref="Highlight"/>
        /// </summary>
        public Color HighlightBrush
        {
            get
            {
                return _highlightBrush;
            }
            set
            {
                _highlightBrush= value;
                NotifyOfPropertyChange("HighlightBrush");
            }
        }

        /// <summary>
        /// Highlights text. To be called by view. The view must handle the IsHighlighted property changing and check for highlighting. <see cref="IHighlightable"/>
        /// </summary>
        /// <param name="position">This can be <c>null</c> in which case all highlighting will be removed.</param>
        /// <param name="end"></param>
        public virtual void Highlight(int? position, int? end = null)
        {
            // Hold onto the list of previously highlighted view models so that after updating the new list we can turn off the highlight for the previously highlighted
            var previouslyHighlightedViewModels = new List<IHighlightable>(_highlitViewModels);

            // null position expects that we will turn all highlighting off.
            if (position.HasValue)
            {
                _highlitViewModels.Clear();

                var highlightStartPosition = position.Value;
                var positionOverload = highlightStartPosition;
                var highlightEndPosition = highlightStartPosition;

                if (end.HasValue)
                {
                    highlightEndPosition = end.Value;
                }

                while (highlightStartPosition <= highlightEndPosition)
                {
                    var textRun = Document.GetChildAtIndex(highlightStartPosition, ObjectModel.Controller.GetInsertionPointRequest.Nonseparator).GetAncestor<TextRun>();

                    var symbolRun = textRun.GetAncestor<SymbolRun>();

                    if (symbolRun.Symbol != null && ShowSymbols) // Highlight the entire symbol even if the selection is only on one part of the symbol
                    {
                        if (symbolRun.Children.Count(t => !string.IsNullOrWhiteSpace(t.Text)) == 1)
                        {
                            var symbolViewModel = (SymbolRunViewModel)GetViewModelFromModel(symbolRun);

                            if (!_highlitViewModels.Contains(symbolViewModel))
                            {
                                symbolViewModel.IsHighlighted = true;
                                SetHighlightMultipleParts(symbolViewModel, positionOverload, highlightEndPosition);
                                _highlitViewModels.Add(symbolViewModel);
                            }

                            ++highlightStartPosition;

                            continue;
                        }
                    }

                    var textRunViewModel = (TextRunViewModel)GetViewModelFromModel(textRun);

                    if (!_highlitViewModels.Contains(textRunViewModel))
                    {
                        textRunViewModel.IsHighlighted = true;
                        SetHighlightMultipleParts(textRunViewModel, positionOverload, highlightEndPosition);
                        _highlitViewModels.Add(textRunViewModel);
                    }

                    ++highlightStartPosition;
                }
            }
            else
            {
                foreach(var viewModel in _highlitViewModels)
                {
                    viewModel.IsHighlighted = false;
                }

                _highlitViewModels.Clear();
            }

            previouslyHighlightedViewModels = previouslyHighlightedViewModels.Except(_highlitViewModels).ToList();

            foreach(var previouslyHighlittedViewModel in previouslyHighlightedViewModels)
            {
                previouslyHighlittedViewModel.IsHighlighted = false;
            }

            previouslyHighlightedViewModels.Clear();
        }

        private void SetHighlightMultipleParts(IHighlightable highlightViewModel, int initialPosition, int endPosition)
        {
            highlightViewModel.HighlightMultipleParts = initialPosition != endPosition ? true : false;
        }

        internal SymbolTextViewModelBase GetViewModelFromModel(TextBase model)
        {
            var ancestors = new List<TextBase>();

            while (model.Parent != null)
            {
                ancestors.Add(model);
                model = model.Parent;
            }

            var viewModels = new List<SymbolTextViewModelBase>{ DocumentViewModel };

            if (LeadingParagraph != null)
            {
                viewModels.Add(LeadingParagraph);
            }

            foreach (var ancestor in ancestors.AsEnumerable().Reverse())
            {
                viewModels = viewModels
                                .SelectMany(v => v.Children)
                                .Where(c => c.ModelObject == ancestor)
                                .ToList();
            }

            return viewModels.FirstOrDefault();
        }
    }
}
