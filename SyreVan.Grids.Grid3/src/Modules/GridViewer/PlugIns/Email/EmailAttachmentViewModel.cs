/*
 * Represents one attachment of an email as a part listed after its body. It builds a preview from
 * the attachment's file name and data. When opened, it creates a separate attachment view model.
 * Saving goes through the shared static routine on AttachmentViewModel and then raises
 * SnapshotTaken so listeners can react. The parent body, conversation and grid viewer are kept
 * only to pass on when opening or saving.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;

using System;
using SyreVan.Grids.Grid3.Framework.LoggableEvents;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing;
using SyreVan.Translation;

public class EmailAttachmentViewModel : MessageViewModelBase, ISnapshotTaker
{
    private readonly ConversationViewModel _conversation;
    private readonly EmailBodyViewModel _parent;
    private readonly MessageAttachment _attachment;
    private readonly IGridViewer _gridViewer;
    private readonly TextAndSymbol _preview;

    public event EventHandler SnapshotTaken;

    public MessageViewModelBase Parent => _parent;
    public MessageAttachment Attachment => _attachment;
    public TextAndSymbol Preview => _preview;

    public EmailAttachmentViewModel(EmailBodyViewModel parent, MessageAttachment attachment, Message message, string language, TextProcessor textProcessor, ConversationViewModel conversation, IGridViewer gridViewer)
        : base(message, language, textProcessor)
    {
        _parent = parent;
        _attachment = attachment;
        _conversation = conversation;
        _gridViewer = gridViewer;

        // An attachment without a file gets a preview whose text and symbol are both null, instead
        // of failing on the missing file; otherwise the symbol wraps the file's data under its
        // file name.
        _preview = new TextAndSymbol(_attachment.File?.FileName, _attachment.File == null ? null : new DataSymbol(_attachment.File.Data, _attachment.File.FileName));
    }
    internal override MessageLiveCellContentViewModelBase Open()
    {
        return new AttachmentViewModel(_attachment, Model, _conversation, _gridViewer);
    }

    public void SaveAttachment()
    {
        AttachmentViewModel.SaveAttachment(_gridViewer, _attachment);

        SnapshotTaken?.Invoke(this, EventArgs.Empty);
    }
}
