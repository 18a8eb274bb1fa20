/*
 * Keeps a list of text documents as conversations of the plugin's message manager, each wrapped in
 * a view model whose first message holds the text. Changing CurrentItem saves the previous
 * document if needed and then loads the new one's text into the workspace text box. Loading runs
 * with the text box disabled and its change handler detached, so only the user's edits mark a
 * document as changed. Saving adds the edited text as a new message and deletes the old one, and a
 * blank document is dropped when it is left. The grid's bold, italic, underline and alignment
 * indicators are kept in step with the text box controller.
 */
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.Data.Content.FileContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.PlugIns.WordProcessor;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;

public class WordProcessorPlugIn : SymbolWorkspacePlugIn<SymbolWorkspaceCore>, IAnimatedVirtualizedSelectableViewModel
{
    private bool _isDirty;
    private bool _disposing;
    private WordProcessorDocumentViewModel _currentItem;
    private readonly MessageManager _messageManager;

    /// <summary>
    /// True only when the text box holds some text.
    /// </summary>
    public override bool CanPrint { get => !string.IsNullOrEmpty(Core.SymbolTextBox.Document.Text); }

    internal ObservableCollection<WordProcessorDocumentViewModel> Documents { get; }

    public WordProcessorDocumentViewModel CurrentItem
    {
        get
        {
            return _currentItem;
        }
        set
        {
            // The old item is disabled before the new one is enabled, and the previous value is
            // passed on so it can be saved.
            WordProcessorDocumentViewModel previousValue = _currentItem;
            _currentItem?.Disable();
            _currentItem = value;
            _currentItem?.Enable();

            OnCurrentDocumentChanged(previousValue);
        }
    }

    public Action NextItem { get; set; }

    public void Next() => NextItem?.Invoke();

    public Action PreviousItem { get; set; }

    public void Previous() => PreviousItem?.Invoke();

    /// <summary>
    /// Index 0 is ignored, and any other index is clamped into range. For example, 7 with three
    /// documents selects Documents[2], and -2 selects Documents[0].
    /// </summary>
    public void SetCurrentItemByIndex(int index)
    {
        if (index != 0 && Documents.Any())
        {
            CurrentItem = Documents[Math.Max(0, Math.Min(index, Documents.Count - 1))];
        }
    }

    /// <summary>
    /// While this is false, changing CurrentItem neither saves nor loads; DeleteCurrentDocument
    /// clears it for the deletion.
    /// </summary>
    private bool _autoLoadCurrentItem = true;

    public WordProcessorPlugIn(IPlugInDefinition definition, GridViewer gridViewer, WordProcessPlugInState plugInState)
        : base(definition, gridViewer)
    {
        _messageManager = GridApp.UserMessages.GetManager(definition.ID);

        // Without a manager, Documents stays null and no text handling is wired up, but any saved
        // state is still applied.
        if (_messageManager != null)
        {
            AddDisposableEventHandler(e => TextChanged += e, e => TextChanged -= e, OnTextChanged);

            Documents = AddDisposable(new ObservableViewModelSynchronisingCollection<WordProcessorDocumentViewModel, ObservableCollection<Message>>(
                new Dictionary<Type, Func<ObservableCollection<Message>, WordProcessorDocumentViewModel>>()
                {
                    { typeof(ObservableCollection<Message>), item => new WordProcessorDocumentViewModel(item, _messageManager, gridViewer.GridSet?.CultureInfo) }
                },
                _messageManager.Conversations,
                true));

            // If there are no conversations, CurrentItem is null, and loading then creates a new
            // document.
            CurrentItem = Documents.FirstOrDefault();

            OnCurrentDocumentChanged(null);
        }

        // The state is applied last, once Documents and the current item exist.
        plugInState?.ApplyTo(this);
    }

    protected override IWorkspacePlugInState CreatePlugInState()
    {
        return new WordProcessPlugInState();
    }

    protected override bool AllowTextAlignment => true;

    private void OnCurrentDocumentChanged(WordProcessorDocumentViewModel previousValue)
    {
        if (!_autoLoadCurrentItem || _disposing)
            return;

        SaveIfDirty(previousValue);

        WordProcessorDocumentViewModel data = CurrentItem;

        // A missing document or one with no first message is replaced by a new empty document,
        // which sets CurrentItem again and loads through this same method.
        if (data?.FirstMessage is null)
        {
            NewDocument();
        }
        else
        {
            // Disabling first detaches the change handler, so clearing and inserting the stored
            // text does not set DirtyText.
            EnableCore(false);

            try
            {
                Core.SymbolTextBox.Controller.Clear();

                // Rich TextBase content keeps its formatting, and anything else is inserted as
                // plain text.
                if(data.FirstMessage.Content is TextBase content)
                {
                    AddText(content, false, true, true);
                }
                else
                {
                    Core.SymbolTextBox.Controller.Insert(data.FirstMessage.PlainContent, false);
                }
            }
            finally
            {
                EnableCore(true);
            }
        }
    }

    private void EnableCore(bool enable)
    {
        if(enable)
        {
            // The caret is put at the start before edits are tracked again.
            Core.SymbolTextBox.Controller.InsertionPoint = 0;
            Core.SymbolTextBox.Document.TextChanged += OnDocumentTextChanged;
            Core.IsEnabled = true;
        }
        else
        {
            Core.IsEnabled = false;
            Core.SymbolTextBox.Document.TextChanged -= OnDocumentTextChanged;
        }
    }

    private void OnDocumentTextChanged(object sender, EventArgs e)
    {
        if(CurrentItem is WordProcessorDocumentViewModel data)
        {
            // A non-null DirtyText is what later tells SaveIfDirty the document was edited.
            data.DirtyText = Core.SymbolTextBox.Document.Text;
        }
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
        // Indicators are only updated while a grid is shown.
        if (GridViewer.Grid != null)
        {
            var controller = Core.SymbolTextBox.Controller;

            GridViewer.SetIndicatorStatus(BoldToggleCommandDefinition.Instance, controller.IsBold ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);
            GridViewer.SetIndicatorStatus(ItalicToggleCommandDefinition.Instance, controller.IsItalic ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);
            GridViewer.SetIndicatorStatus(UnderlineToggleCommandDefinition.Instance, controller.IsUnderline ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);

            UpdateIndicatorStates();
        }
    }

    private void UpdateIndicatorStates()
    {
        var controller = Core.SymbolTextBox.Controller;

        // An unset alignment is shown as left.
        var alignment = controller.TextAlignment ?? TextAlignment.Left;

        GridViewer.SetIndicatorStatus(AlignLeftCommandDefinition.Instance, alignment == TextAlignment.Left ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);
        GridViewer.SetIndicatorStatus(AlignCentreCommandDefinition.Instance, alignment == TextAlignment.Centre ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);
        GridViewer.SetIndicatorStatus(AlignRightCommandDefinition.Instance, alignment == TextAlignment.Right ? SyreVan.Grids.Input.Indicators.IndicatorStatus.Latched : SyreVan.Grids.Input.Indicators.IndicatorStatus.None);
    }

    private void SaveIfDirty(WordProcessorDocumentViewModel wordProcessorDocument)
    {
        // Documents with no messages are skipped, such as one just deleted in
        // DeleteCurrentDocument.
        if (wordProcessorDocument != null && wordProcessorDocument.Model.Count != 0)
        {
            // A stored blank document is deleted even when untouched, so empty new documents
            // disappear once left.
            bool allowEmpty = string.IsNullOrWhiteSpace(wordProcessorDocument.FirstMessage.PlainText);

            if (_isDirty || wordProcessorDocument.DirtyText != null)
            {
                Document textDocument = GetText();

                // The edited text is kept only if it is not blank; the old message is deleted
                // either way. For example, editing "Hi" to "Hello" adds "Hello" and deletes "Hi".
                if (!string.IsNullOrWhiteSpace(textDocument.Text))
                {
                    AddDocument(textDocument, DateTime.Now);
                }

                allowEmpty = true;
                _isDirty = false;
            }

            if (allowEmpty)
                _messageManager.Delete(new[] { wordProcessorDocument.FirstMessage });
        }
    }

    internal void NewDocument()
    {
        // Single expects the synchronising collection to hold exactly one view model for the new
        // message once Add returns, and throws otherwise.
        Message message = AddDocument(TextBase.FromString(string.Empty), DateTime.Now.AddSeconds(1));
        CurrentItem = Documents.Single(d => d.FirstMessage == message);
    }

    private Message AddDocument(TextBase text, DateTime timeStamp)
    {
        string id = Guid.NewGuid().ToString();

        Message message = new Message(id, null, timeStamp, MessageStatus.Pending, id, null, null, null, null, text, false);

        // The second argument is true only for non-blank text, so it is false for the empty
        // document NewDocument adds.
        _messageManager.Add(new[] { message }, !string.IsNullOrWhiteSpace(text.Text));

        return message;
    }

    internal void DeleteCurrentDocument()
    {
        if (CurrentItem is WordProcessorDocumentViewModel current)
        {
            // The position is taken before deleting, because deletion removes the item from
            // Documents.
            int index = Documents.IndexOf(current);

            _autoLoadCurrentItem = false;

            try
            {
                _messageManager.Delete(new[] { current.FirstMessage });
            }
            finally
            {
                _autoLoadCurrentItem = true;
            }

            if (Documents.Count is 0)
            {
                NewDocument();
            }
            else
            {
                // After deleting the last of three documents (index 2), two remain, so
                // Documents[1] is chosen.
                CurrentItem = Documents[Math.Min(index, Documents.Count - 1)];
            }
        }
    }

    internal void SetAlignment(TextAlignment alignment)
    {
        Core.SymbolTextBox.Controller.TextAlignment = alignment;
        UpdateIndicatorStates();
        // This makes the next save happen even though no text changed.
        _isDirty = true;
    }

    protected override void OnDispose()
    {
        // This is set first so that later changes to CurrentItem neither save nor load while
        // tearing down.
        _disposing = true;

        if (Documents != null)
        {
            SaveIfDirty(CurrentItem);
        }

        EnableCore(false);

        base.OnDispose();
    }
}
