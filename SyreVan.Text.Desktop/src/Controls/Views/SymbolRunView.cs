/*
 * Shows a symbol image above a centred line of text runs as one WPF element. The text runs come
 * from the children of a SymbolRunViewModel. Setting or loading a data context subscribes, through
 * weak events, to the view model, its Children collection, the text block view model, and the text
 * processor and its speller. Any child change rebuilds the list of TextRunView objects. Changes
 * turn into invalidation: MeasureOverride loads the symbol if needed and stores the measured text
 * and image sizes. OnRender reads those stored sizes to draw the image, highlights, selections,
 * text and spelling underlines, so a measure pass must come before a correct render.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Services;
using SyreVan.Shared;
using SyreVan.Symbols;
using SyreVan.Symbols.MetafileReader;
using SyreVan.Text.Controls.Framework.Converters;
using SyreVan.Text.Controls.Framework.UI;
using SyreVan.Text.Controls.Rendering;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Speller;
using SyreVan.Threading;
using SyreVan.UI;
using FlowDirection = System.Windows.FlowDirection;
using FrameworkElement = System.Windows.FrameworkElement;

namespace SyreVan.Text.Controls.Views
{
    /// <summary>
    /// Only one data context is tracked at a time, held in _dataContext while attached; both
    /// rendering and hit-testing depend on the sizes cached by the last measure.
    /// </summary>
    public class SymbolRunView : FrameworkElement, ISymbolRunView
    {
#region Constructors

        /// <summary>
        /// Overriding metadata adds change callbacks for this type and its subclasses: skin tone
        /// and show-symbols changes reload the symbol, while font size, family, foreground and flow
        /// direction go through OnTextBlockPropertyChanged.
        /// </summary>
        static SymbolRunView()
        {
            // The base default value is passed along so only the callback is added, not a new
            // default.
            MultiImage.DefaultSkinToneProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(MultiImage.DefaultSkinToneProperty.DefaultMetadata.DefaultValue, OnSymbolSettingChanged));

            ParagraphPanel.ShowSymbolsProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(OnSymbolSettingChanged));

            TextBlock.FontSizeProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(OnTextBlockPropertyChanged));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(OnTextBlockPropertyChanged));
            TextBlock.ForegroundProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(OnTextBlockPropertyChanged));
            FrameworkElement.FlowDirectionProperty.OverrideMetadata(typeof(SymbolRunView), new FrameworkPropertyMetadata(OnTextBlockPropertyChanged));
        }

#endregion

        /// <summary>
        /// Owned by this view for its whole life; it loads, measures, clears and renders the
        /// current symbol.
        /// </summary>
        private readonly SyreVan.Symbols.MetafileReader.MultiImageCore _image;
        private SymbolRunViewModel _dataContext;
        /// <summary>
        /// Set by InvalidateSymbol and cleared by EnsureSymbol, so several symbol changes before
        /// the next measure or render cause a single load.
        /// </summary>
        private bool _symbolInvalidated;
        SyreVan.Common.Size ISymbolRunView.DesiredSize => base.DesiredSize.ToCommonSize();
        /// <summary>
        /// One view per child of the data context, in child order, which is also the left-to-right
        /// drawing order; rebuilt completely on every Children change.
        /// </summary>
        private readonly List<TextRunView> _textRunViews = new List<TextRunView>();
        /// <summary>
        /// Found on load; while null, UpdateCursor does nothing and queued BringCursorIntoView
        /// calls are skipped.
        /// </summary>
        private SymbolTextBoxView _parent;
        /// <summary>
        /// Created lazily the first time a misspelling has to be underlined.
        /// </summary>
        private SpellingRenderer _spellingRenderer;
        /// <summary>
        /// Written only by MeasureImpl; Render, RenderImage and SelectionBounds read the values
        /// from the last measure.
        /// </summary>
        private SyreVan.Common.Size _measuredImageSize;
        private SyreVan.Common.Size _measuredTextSize;
        /// <summary>
        /// The speller this view is subscribed to, kept so its handler can still be removed after
        /// the text processor has switched to another speller.
        /// </summary>
        private ISpeller _speller;

        /// <summary>
        /// Loaded and Unloaded attach and detach the view model handlers, so an element removed
        /// from the tree stops reacting to its view model.
        /// </summary>
        public SymbolRunView()
        {
            _image = new MultiImageCore();

            DataContextChanged += OnDataContextChanged;

            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Does nothing if DataContextChanged already attached this same data context, because
            // AttachDataContextHandlers returns early when _dataContext is set.
            AttachDataContextHandlers(DataContext as SymbolRunViewModel);

            _parent = VisualTreeUtility.GetParent<SymbolTextBoxView>(this, false);

            UpdateCursor();
        }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DetachDataContextHandlers();
        }

        /// <summary>
        /// The callbacks are registered only for this type, so the cast cannot fail for a
        /// SymbolRunView or a subclass.
        /// </summary>
        private static void OnSymbolSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SymbolRunView)!.InvalidateSymbol();
        }

        /// <summary>
        /// Foreground, font size and flow direction also reload the symbol, because EnsureSymbol
        /// uses the foreground as the monochrome colour, the font size sets the image height and
        /// the flow direction is passed to Load; a font family change only reformats the text.
        /// </summary>
        private static void OnTextBlockPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // calling Invalidate if Background changed destroys the performance of many things
            if (e.Property == TextBlock.ForegroundProperty || e.Property == TextBlock.FontSizeProperty || e.Property == FrameworkElement.FlowDirectionProperty)
                OnSymbolSettingChanged(d, e);

            (d as SymbolRunView)!.InvalidateText();
        }

        /// <summary>
        /// The symbol band is twice the font size; a 12 pt font gives a 24 unit high image area.
        /// </summary>
        public static double GetImageHeight(DependencyObject element)
        {
            return 2 * TextBlock.GetFontSize(element);
        }

        /// <summary>
        /// Detaching first is required: AttachDataContextHandlers does nothing while _dataContext
        /// is still set.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DetachDataContextHandlers();
            AttachDataContextHandlers(e.NewValue as SymbolRunViewModel);
        }

        private void InvokeAsync(Action callback)
        {
            // Queues the callback on this element's dispatcher, so it runs after the current
            // handler returns instead of inside it.
            Dispatcher.InvokeAsync(callback);
        }

        private void InvalidateSymbol()
        {
            // The load itself is deferred; the flag plus both invalidations make the next measure
            // or render perform it.
            _symbolInvalidated = true;

            InvalidateVisual();
            InvalidateMeasure();
        }

        /// <summary>
        /// If there is no symbol or symbols are hidden, the image is cleared instead of loaded; the
        /// flag is reset in both cases.
        /// </summary>
        private void EnsureSymbol()
        {
            if (!_symbolInvalidated)
                return;

            var symbol = _dataContext?.Symbol;
            if (symbol != null && ParagraphPanel.GetShowSymbols(this))
            {
                _image.Load(symbol, FlowDirection.ToPlatformFlowDirection(), this);
                if (_image.Visual != null!)
                {
                    // The Foreground must be a SolidColorBrush here, otherwise the cast throws
                    // InvalidCastException.
                    _image.Visual.MonochromeSymbolColor = ((SolidColorBrush)TextBlock.GetForeground(this)).Color;
                    _image.Visual.DefaultSkinTone = MultiImage.GetDefaultSkinTone(this);
                }
            }
            else
            {
                _image.Clear();
            }

            _symbolInvalidated = false;
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // The symbol is loaded before measuring so the image measure callback sees the current
            // symbol.
            EnsureSymbol();
            return MeasureImpl(availableSize.ToCommonSize()).ToWpfSize();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // EnsureSymbol is repeated because a render can be requested without a measure. The
            // layout-lines brush is created only when the factory is called, and the image is
            // drawn with the WPF context captured here.
            EnsureSymbol();
            Render(new PlatformDrawingContext(drawingContext), FlowDirection.ToPlatformFlowDirection(), () => new PlatformBrush(ShowLayoutLinesToBrushConverter.Convert(true, System.Windows.Media.Colors.Blue)), drawRect => RenderImage(drawingContext, drawRect));
        }

        internal SyreVan.Common.Point PointFromScreen(SyreVan.Common.Point point)
        {
            return base.PointFromScreen(point.ToWpfPoint()).ToCommonPoint();
        }

        internal SyreVan.Common.Point PointToScreen(SyreVan.Common.Point point)
        {
            return base.PointToScreen(point.ToWpfPoint()).ToCommonPoint();
        }

        private void RenderImage(DrawingContext drawingContext, SyreVan.Common.Rect drawRect)
        {
            // The root transform is computed from the image size stored by the last measure.
            _image.Render(drawingContext, drawRect.ToWpfRect(), MultiImageCore.TransformToRoot(_measuredImageSize.ToWpfSize(), this));
        }

        void ISymbolRunView.Measure(SyreVan.Common.Size availableSize)
        {
            Measure(availableSize.ToWpfSize());
        }

        void ISymbolRunView.Arrange(SyreVan.Common.Rect finalRect)
        {
            Arrange(finalRect.ToWpfRect());
        }

        public IEnumerable<TextRunView> TextRunViews => _textRunViews;

        /// <summary>
        /// These helpers form a null chain: no text box view model, no text processor or no speller
        /// each yield null for the next step.
        /// </summary>
        private SymbolTextBoxViewModel GetSymbolTextBoxViewModel()
        {
            return GetSymbolTextBoxViewModel(_dataContext);
        }

        private static SymbolTextBoxViewModel GetSymbolTextBoxViewModel(SymbolRunViewModel dataContext)
        {
            // Callers must pass a non-null data context; the as-cast returns null when the text
            // block view model is not a SymbolTextBoxViewModel.
            return dataContext!.SymbolTextBlockViewModel as SymbolTextBoxViewModel;
        }

        private TextProcessor GetTextProcessor()
        {
            return GetTextProcessor(_dataContext);
        }

        private static TextProcessor GetTextProcessor(SymbolRunViewModel dataContext)
        {
            return GetSymbolTextBoxViewModel(dataContext)?.TextProcessor;
        }

        private ISpeller GetSpeller()
        {
            var textProcessor = GetTextProcessor();
            if (textProcessor == null)
                return null;

            return textProcessor.Speller;
        }

        private static ISpeller GetSpeller(SymbolRunViewModel dataContext)
        {
            return GetTextProcessor(dataContext)?.Speller;
        }

        /// <summary>
        /// The text processor handler is removed while _dataContext still points at the old view
        /// model. The speller handler uses the stored _speller rather than the current one, which
        /// may already differ.
        /// </summary>
        private void DetachDataContextHandlers()
        {
            if (_dataContext != null)
            {
                DetachTextRunViewModelHandlers();

                var textProcessor = this.GetTextProcessor();
                if (textProcessor != null)
                    WeakEventManager<TextProcessor, EventArgs>.RemoveHandler(textProcessor, "SpellerChanged", OnSpellingSettingsChanged);

                var spelling = _speller;
                if (spelling != null)
                    WeakEventManager<ISpeller, EventArgs>.RemoveHandler(spelling, "SpellingChanged", OnSpellingSettingsChanged);

                WeakEventManager<SymbolRunViewModel, PropertyChangedEventArgs>.RemoveHandler(_dataContext!, "PropertyChanged", OnSymbolRunPropertyChanged);
                WeakEventManager<ObservableCollection<SymbolTextViewModelBase>, NotifyCollectionChangedEventArgs>.RemoveHandler(_dataContext!.Children, "CollectionChanged", OnChildrenCollectionChanged);
                WeakEventManager<SymbolTextBlockViewModel, PropertyChangedEventArgs>.RemoveHandler(_dataContext!.SymbolTextBlockViewModel, "PropertyChanged", OnSymbolTextBlockViewModelPropertyChanged);

                _dataContext = null;
            }
        }

        private void AttachDataContextHandlers(SymbolRunViewModel dataContext)
        {
            // Attaching happens only from the detached state, so calling this twice with the same
            // or another view model does not double-subscribe.
            if (_dataContext == null && dataContext != null)
            {
                // Must be set before GetTextProcessor and GetSpeller, which read _dataContext.
                _dataContext = dataContext;

                var textProcessor = this.GetTextProcessor();
                if (textProcessor != null)
                    WeakEventManager<TextProcessor, EventArgs>.AddHandler(textProcessor, "SpellerChanged", OnSpellingSettingsChanged);

                var spelling = this.GetSpeller();
                if (spelling != null)
                    WeakEventManager<ISpeller, EventArgs>.AddHandler(spelling, "SpellingChanged", OnSpellingSettingsChanged);
                // Stored even when null, so OnSpellingSettingsChanged can later detect a speller
                // appearing.
                _speller = spelling;

                WeakEventManager<SymbolRunViewModel, PropertyChangedEventArgs>.AddHandler(_dataContext!, "PropertyChanged", OnSymbolRunPropertyChanged);
                WeakEventManager<ObservableCollection<SymbolTextViewModelBase>, NotifyCollectionChangedEventArgs>.AddHandler(_dataContext!.Children, "CollectionChanged", OnChildrenCollectionChanged);
                WeakEventManager<SymbolTextBlockViewModel, PropertyChangedEventArgs>.AddHandler(_dataContext!.SymbolTextBlockViewModel, "PropertyChanged", OnSymbolTextBlockViewModelPropertyChanged);

                // A synthetic Reset builds the text run views for the new children, as if the
                // collection had just changed.
                OnChildrenCollectionChanged(_dataContext!.Children, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                InvalidateSymbol();
            }
        }

        /// <summary>
        /// Raised when the text processor swaps spellers or the speller's spelling changes. A
        /// swapped speller has its subscription moved. Clearing every run's MisspelledText forces a
        /// fresh check on the next render, and the repaint is queued on the dispatcher rather than
        /// done inline.
        /// </summary>
        private void OnSpellingSettingsChanged(object sender, EventArgs e)
        {
            if (_dataContext != null && _speller != GetSpeller())
            {
                if (_speller != null)
                    WeakEventManager<ISpeller, EventArgs>.RemoveHandler(_speller, "SpellingChanged", OnSpellingSettingsChanged);
                _speller = GetSpeller();
                if (_speller != null)
                    WeakEventManager<ISpeller, EventArgs>.AddHandler(_speller, "SpellingChanged", OnSpellingSettingsChanged);
            }

            foreach (var textRunViewModel in _textRunViews)
                textRunViewModel.MisspelledText = null;

            InvokeAsync(() =>
            {
                InvalidateVisual();
                InvalidateMeasure();
            });
        }

        /// <summary>
        /// A Symbol change reloads the image, a ParagraphLine change is ignored, and any other
        /// property only repaints.
        /// </summary>
        private void OnSymbolRunPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SymbolRunViewModel.Symbol))
                InvalidateSymbol();
            else if (e.PropertyName != nameof(SymbolRunViewModel.ParagraphLine))
                InvalidateVisual();
        }

        /// <summary>
        /// Every action type, even a single Add, detaches and recreates all text run views. Each
        /// child must be a TextRunViewModel or the foreach cast throws. These handlers are strong
        /// subscriptions and are removed in DetachTextRunViewModelHandlers.
        /// </summary>
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DetachTextRunViewModelHandlers();

            if (_dataContext == null)
                return;

            foreach (TextRunViewModel newTextRunViewModel in _dataContext!.Children)
            {
                newTextRunViewModel.PropertyChanged += OnTextRunPropertyChanged;
                newTextRunViewModel.TextStyle.PropertyChanged += OnTextStylePropertyChanged;
                
                var newTextRunView = new TextRunView(this, newTextRunViewModel);
                newTextRunViewModel.View = newTextRunView;

                _textRunViews.Add(newTextRunView);
                // A run that holds the cursor is scrolled into view as soon as its view exists.
                if (newTextRunViewModel.CursorPosition != null)
                    BringCursorIntoView(newTextRunView);
            }

            InvalidateText();
        }

        /// <summary>
        /// A view model's View is cleared only if it still points at this view, so a view model
        /// already taken over by another view keeps its link.
        /// </summary>
        private void DetachTextRunViewModelHandlers()
        {
            foreach (var textRunView in _textRunViews)
            {
                textRunView.ViewModel.PropertyChanged -= OnTextRunPropertyChanged;
                textRunView.ViewModel.TextStyle.PropertyChanged -= OnTextStylePropertyChanged;

                if (textRunView.ViewModel.View == textRunView)
                    textRunView.ViewModel.View = null;
            }

            _textRunViews.Clear();
        }

        /// <summary>
        /// A selection brush change repaints only when some run actually has a selection.
        /// </summary>
        private void OnSymbolTextBlockViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowLayoutLines" ||
                e.PropertyName == "SpellCheck" ||
                e.PropertyName == "HighlightBrush" ||
                (e.PropertyName == "SelectionBrush" && _textRunViews.Any(v => v.ViewModel.SelectionLength > 0)))
                InvalidateVisual();
        }

        /// <summary>
        /// A text change reformats and remeasures, a cursor change moves the caret, and every
        /// property change repaints.
        /// </summary>
        private void OnTextRunPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TextRunViewModel.Text))
                InvalidateText();
            else if (e.PropertyName == nameof(TextRunViewModel.CursorPosition))
                UpdateCursor();
            InvalidateVisual();
        }

        private void OnTextStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateText();
        }

        /// <summary>
        /// Each run view is invalidated before measure and render are requested, so the next
        /// measure works from the current text and style.
        /// </summary>
        internal void InvalidateText()
        {
            foreach (var textRunView in _textRunViews)
                textRunView.Invalidate();

            InvalidateVisual();
            InvalidateMeasure();
        }

        /// <summary>
        /// Returns the union of the selected symbol band and the selected text rectangles, or Empty
        /// when nothing is selected. It walks the runs like Render does and sets each run's Offset
        /// as a side effect. _dataContext must be attached.
        /// </summary>
        internal SyreVan.Common.Rect SelectionBounds
        {
            get
            {
                var result = SyreVan.Common.Rect.Empty;

                var showSymbols = ParagraphPanel.GetShowSymbols(this);
                var imageHeight = GetImageHeight(this);
                var textRunOffset = CalculateTextRunOffset();

                if (_dataContext.IsSymbolSelected && showSymbols)
                    result = SelectionRenderer.GetHighlightRect(0, 0, ActualWidth, imageHeight, 0);

                foreach (var textRunView in _textRunViews)
                {
                    textRunView.Offset = textRunOffset;
                    if (textRunView.ViewModel.SelectionLength > 0)
                        result = SyreVan.Common.Rect.Union(result, SelectionRenderer.GetTextRect(textRunView.ViewModel.SelectionStart, textRunView.ViewModel.SelectionLength, _measuredTextSize.Height, textRunView));

                    // Advancing by the width including trailing whitespace keeps runs abutting
                    // exactly as Render places them.
                    textRunOffset.X += textRunView.FormattedText.WidthIncludingTrailingWhitespace;
                }

                return result;
            }
        }

        private SyreVan.Common.Rect CalculateTextRunOffset()
        {
            return CalculateTextRunOffset(ActualWidth, _measuredTextSize, ParagraphPanel.GetShowSymbols(this), GetImageHeight(this));
        }

        /// <summary>
        /// Centres the text horizontally and puts it below the image band when symbols are shown.
        /// For example, width 100, text 60×16 and font size 12 give an offset of (20, 24).
        /// </summary>
        private static SyreVan.Common.Rect CalculateTextRunOffset(double actualWidth, SyreVan.Common.Size measuredTextSize, bool showSymbols, double imageHeight)
        {
            return new SyreVan.Common.Rect(new SyreVan.Common.Point((actualWidth - measuredTextSize.Width) * 0.5, showSymbols ? imageHeight : 0), measuredTextSize);
        }

        private void Render(PlatformDrawingContext drawingContext, PlatformFlowDirection flowDirection, Func<PlatformBrush> createLayoutLinesBrush, Action<SyreVan.Common.Rect> renderImage)
        {
            Render(this, drawingContext, flowDirection, createLayoutLinesBrush, renderImage, _measuredTextSize, _measuredImageSize, _textRunViews, () => _spellingRenderer ?? (_spellingRenderer = new SpellingRenderer()), ParagraphPanel.GetShowSymbols(this), GetImageHeight(this), CalculateTextRunOffset());
        }

        /// <summary>
        /// Drawing order decides stacking: layout box, image, whole-run highlight, symbol
        /// selection, left padding, then per run the text, highlight, selection and spelling, then
        /// right padding, layout lines and the hit-test background, followed by a cursor update.
        /// </summary>
        private static void Render(
            ISymbolRunView symbolRunView, 
            PlatformDrawingContext drawingContext, 
            PlatformFlowDirection flowDirection, 
            Func<PlatformBrush> createLayoutLinesBrush, 
            Action<SyreVan.Common.Rect> renderImage,
            SyreVan.Common.Size measuredTextSize, 
            SyreVan.Common.Size measuredImageSize, 
            List<TextRunView> textRunViews, 
            Func<SpellingRenderer> getSpellingRenderer, 
            bool showSymbols, 
            double imageHeight,
            SyreVan.Common.Rect textRunOffset)
        {
            var dataContext = (SymbolRunViewModel)symbolRunView.DataContext;
            if (dataContext!.SymbolTextBlockViewModel.ShowLayoutLines)
                SelectionRenderer.HighlightRect(0, 0, symbolRunView.ActualWidth, symbolRunView.ActualHeight, createLayoutLinesBrush(), false, 0, drawingContext);

            // MeasureImpl stores Size.Empty for the image when symbols are hidden, so this skips
            // drawing in that case.
            if (showSymbols && measuredImageSize != SyreVan.Common.Size.Empty)
            {
                drawingContext.PushTransform(FlowDirectionToTransformConverter.Convert(flowDirection));
                // The image is centred in the element. For width 100 and a 40 wide image X is 30;
                // under right-to-left it becomes -70, which pairs with the transform pushed for
                // that direction.
                var imageRect = new SyreVan.Common.Rect((symbolRunView.ActualWidth - measuredImageSize.Width) * 0.5, 0, measuredImageSize.Width, measuredImageSize.Height);

                if (flowDirection == PlatformFlowDirection.RightToLeft)
                    imageRect.X -= symbolRunView.ActualWidth;
                    
                renderImage(imageRect);
                drawingContext.Pop();
            }

            if (dataContext!.IsHighlighted)
            {
                var drawRect = new SyreVan.Common.Rect(0, 0, symbolRunView.ActualWidth, symbolRunView.ActualHeight);
                // Uses the smallest margin among the runs, or 0 when there are none; a multi-part
                // highlight forces 0.
                var highlightMargin = textRunViews.Any() ? textRunViews.Min(r => r.HighlightMargin) : 0;
                if (dataContext.HighlightMultipleParts)
                    highlightMargin = 0;

                SelectionRenderer.HighlightRect(drawRect, SelectionRenderer.GetHighlightBrush(dataContext), true, highlightMargin, drawingContext);

                // Inflating by half the margin on each side scrolls the full drawn highlight,
                // margin included, into view.
                drawRect.Inflate(highlightMargin / 2, highlightMargin / 2);
                symbolRunView.BringIntoView(drawRect);
            }

            var textOffset = textRunOffset;
            if (dataContext.IsSymbolSelected && showSymbols)
                SelectionRenderer.HighlightRect(0, 0, symbolRunView.ActualWidth, imageHeight, SelectionRenderer.GetSelectionBrush(dataContext), false, 0, drawingContext);

            if (dataContext.IsLeftPaddingSelected)
                SelectionRenderer.HighlightRect(0, textOffset.Y, textOffset.X, measuredTextSize.Height, SelectionRenderer.GetSelectionBrush(dataContext), false, 0, drawingContext);

            foreach (var textRunView in textRunViews)
            {
                textRunView.Offset = textOffset;
                // Separator runs are not drawn and not spell-checked, but they still take width
                // and can be highlighted or selected.
                var separator = textRunView.ViewModel.ModelObject is SeparatorText;
                if (!separator)
                {
                    drawingContext.PushTransform(FlowDirectionToTransformConverter.Convert(flowDirection));
                    // X is negated under right-to-left to match the transform pushed just above.
                    var text_point = new SyreVan.Common.Point(flowDirection == PlatformFlowDirection.LeftToRight ? textRunView.Offset.Left : -textRunView.Offset.Left, textRunView.Offset.Top);
                    drawingContext.DrawText(textRunView.FormattedText, text_point);
                    drawingContext.Pop();
                }

                if (textRunView.ViewModel.IsHighlighted)
                {
                    var highlightRect = SelectionRenderer.GetTextRect(0, textRunView.ViewModel.Text.Length, measuredTextSize.Height, textRunView);
                    if (!highlightRect.IsEmpty)
                    {
                        var highlightMargin = textRunView.HighlightMargin;
                        if (textRunView.ViewModel.HighlightMultipleParts)
                            highlightMargin = 0;
                        SelectionRenderer.HighlightRect(highlightRect, SelectionRenderer.GetHighlightBrush(dataContext), true, highlightMargin, drawingContext);

                        // When symbols are shown, the rect scrolled into view is extended upward
                        // over the image band. For example, Y 24 and height 16 with a 24 high
                        // image become Y 0 and height 40.
                        if (showSymbols)
                        {
                            highlightRect.Y -= imageHeight;
                            highlightRect.Height += imageHeight;
                        }
                        highlightRect.Inflate(highlightMargin / 2, highlightMargin / 2);
                        symbolRunView.BringIntoView(highlightRect);
                    }
                }

                if (textRunView.ViewModel.SelectionLength > 0)
                    SelectionRenderer.HighlightText(textRunView.ViewModel.SelectionStart, textRunView.ViewModel.SelectionLength, measuredTextSize.Height, SelectionRenderer.GetSelectionBrush(dataContext), false, 0, drawingContext, textRunView);

                if (!separator)
                {
                    var spellCheck = GetSymbolTextBoxViewModel(dataContext);
                    var speller = GetSpeller(dataContext);
                    if (spellCheck != null && spellCheck.SpellCheck && speller != null)
                    {
                        // Trailing punctuation is trimmed before checking; if the trimmed text
                        // differs from the cached misspelling, the cache is dropped.
                        var textRunText = textRunView.ViewModel.Text.TrimEnd(Characters.Punctuation);
                        if (textRunText != textRunView.MisspelledText)
                            textRunView.MisspelledText = null; // text changed, force update
                        // A cached misspelling keeps its underline without asking the speller
                        // again. Otherwise a run is checked only if it holds no cursor and
                        // contains at least one letter, so a word still being typed is not
                        // underlined.
                        if (textRunView.MisspelledText != null || (!textRunView.ViewModel.CursorPosition.HasValue && textRunText.Any(c => char.IsLetter(c)) && !speller.IsSpelledCorrectly(textRunText)))
                        {
                            textRunView.MisspelledText = textRunText;
                            var spellingRenderer = getSpellingRenderer();
                            // The underline runs along the run's width, excluding trailing
                            // whitespace, at the text baseline.
                            spellingRenderer.Underline(drawingContext, textRunView.Offset.X, textRunView.FormattedText.Width, textOffset.Y + textRunView.FormattedText.Baseline);
                        }
                    }
                }

                textOffset.X += textRunView.FormattedText.WidthIncludingTrailingWhitespace;
            }

            // The right padding spans from the end of the last run to the element's right edge.
            if (dataContext.IsRightPaddingSelected)
                SelectionRenderer.HighlightRect(textOffset.X, textOffset.Y, symbolRunView.ActualWidth - textOffset.X, measuredTextSize.Height, SelectionRenderer.GetSelectionBrush(dataContext), false, 0, drawingContext);

            // Layout lines are a red box around the text band plus two half-transparent lines, one
            // at the first run's baseline and one at its height minus baseline.
            if (textRunViews.Count > 0 && textRunViews[0].ViewModel.SymbolTextBlockViewModel.ShowLayoutLines)
            {
                drawingContext.DrawRectangle(PlatformFactory.TransparentBrush, PlatformFactory.CreatePen(PlatformFactory.CreateSolidColorBrush(SyreVan.Common.Colors.Red, false), 1, false), new SyreVan.Common.Rect(0, textOffset.Y, symbolRunView.ActualWidth, measuredTextSize.Height));

                var brush = PlatformFactory.CreateSolidColorBrush(SyreVan.Common.Color.FromArgb(128, 255, 0, 0), true);

                var imageY = textOffset.Y + textRunViews[0].FormattedText.Baseline;
                drawingContext.DrawLine(PlatformFactory.CreatePen(brush, 1, false), new SyreVan.Common.Point(0, imageY), new SyreVan.Common.Point(symbolRunView.ActualWidth, imageY));

                imageY = textOffset.Y + textRunViews[0].FormattedText.Height - textRunViews[0].FormattedText.Baseline;
                drawingContext.DrawLine(PlatformFactory.CreatePen(brush, 1, false), new SyreVan.Common.Point(0, imageY), new SyreVan.Common.Point(symbolRunView.ActualWidth, imageY));
            }

            // if we don't draw a transparent background, hit-testing will not work
            drawingContext.DrawRectangle(PlatformFactory.TransparentBrush, null!, new SyreVan.Common.Rect(SyreVan.Common.Point.Zero, new SyreVan.Common.Size(symbolRunView.ActualWidth, symbolRunView.ActualHeight)));

            // Runs after each render so the caret follows the layout just drawn.
            symbolRunView.UpdateCursor();
        }

        SyreVan.Common.Point ISymbolRunView.PointFromScreen(SyreVan.Common.Point point) => PointFromScreen(point);

        SyreVan.Common.Point ISymbolRunView.PointToScreen(SyreVan.Common.Point point) => PointToScreen(point);

        private SyreVan.Common.Size MeasureImpl(SyreVan.Common.Size availableSize)
        {
            // The image measure is passed as a callback; the out parameters write straight into
            // the cached sizes.
            return MeasureImpl(availableSize, GetImageHeight(this), ParagraphPanel.GetShowSymbols(this), _textRunViews, _image.Measure, out _measuredTextSize, out _measuredImageSize);
        }

        /// <summary>
        /// Width is the sum of the run widths and height is the tallest run, with the image band
        /// added when shown. For example, runs 30×16 and 40×18 at font size 12 give text 70×18 and
        /// a desired height of 42; a 50 wide image leaves the width at 70.
        /// </summary>
        private static SyreVan.Common.Size MeasureImpl(SyreVan.Common.Size availableSize, double imageHeight, bool showSymbols, List<TextRunView> textRunViews, Func<SyreVan.Common.Size, SyreVan.Common.Size> measureImageCallback, out SyreVan.Common.Size measuredTextSize, out SyreVan.Common.Size measuredImageSize)
        {
            measuredTextSize = new SyreVan.Common.Size(textRunViews.Sum(v => v.FormattedText.WidthIncludingTrailingWhitespace), textRunViews.Any() ? textRunViews.Max(v => v.FormattedText.Height) : 0);

            var desiredSize = measuredTextSize;
            if (showSymbols)
                desiredSize.Height += imageHeight;

            // The image is measured against the available width and the fixed image band height.
            measuredImageSize = showSymbols ? measureImageCallback(new SyreVan.Common.Size(availableSize.Width, imageHeight)) : SyreVan.Common.Size.Empty;

            desiredSize.Width = Math.Max(desiredSize.Width, measuredImageSize.Width);

            return desiredSize;
        }

        internal void BringCursorIntoView(TextRunView cursorOwner)
        {
            var animated = true;

            // The scroll is queued at low priority instead of run inline, and _parent is read only
            // when it runs, so it is skipped if the view still has no parent by then.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() => _parent?.BringCursorIntoView(this, cursorOwner, animated), InvokePriority.Low);
        }

        void ISymbolRunView.BringCursorIntoView(TextRunView cursorOwner)
        {
            BringCursorIntoView(cursorOwner);
        }

        void ISymbolRunView.BringIntoView(Common.Rect targetRect)
        {
            this.BringIntoView(targetRect, true);
        }

        /// <summary>
        /// Only the first run that has a cursor position is reported; nothing happens while the
        /// view has no parent or is disabled.
        /// </summary>
        public void UpdateCursor()
        {
            if (_parent == null || !IsEnabled)
                return;

            var cursorOwner = _textRunViews.FirstOrDefault(v => v.ViewModel.CursorPosition != null);
            if (cursorOwner != null)
                _parent.UpdateCursor(this, cursorOwner);
        }

        object ISymbolRunView.DataContext => DataContext;

        double ISymbolRunView.ActualWidth => ActualWidth;

        double ISymbolRunView.ActualHeight => ActualHeight;
    }
}
