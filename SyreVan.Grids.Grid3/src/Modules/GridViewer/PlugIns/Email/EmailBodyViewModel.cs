/*
 * Builds the ordered parts shown for an email: the body itself first, then a quote part if quoted
 * text was stripped, then one part per attachment. Open fills the body in one of two ways. If the
 * message has its own content, that is used. Otherwise the plain text is used with quoted text
 * removed and whitespace condensed. Opening from a quote part removes that part and shows the full
 * plain text, condensed.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;

using System.Collections.ObjectModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Text.TextProcessing;

public class EmailBodyViewModel : EmailMessageViewModelBase
{
    internal readonly ObservableCollection<MessageViewModelBase> _parts;

    public EmailBodyViewModel(Message message, EmailPlugIn plugIn, string language, TextProcessor textProcessor, ConversationViewModel conversation) : base(message, plugIn, language, textProcessor)
    {
        _parts = new ObservableCollection<MessageViewModelBase>();
        _parts.Add(this);

        // Runs before the attachments are added, so a quote part lands directly after the body and
        // ahead of every attachment.
        Open(null);

        if (Model.Attachments != null)
        {
            foreach (var attachment in Model.Attachments)
            {
                _parts.Add(AddDisposable(new EmailAttachmentViewModel(this, attachment, Model, language, textProcessor, conversation, _plugIn.GridViewer)));
            }
        }
    }

    internal void Open(EmailQuoteViewModel fromQuote)
    {
        if (Model.Content != null)
        {
            PopulateContent(null);
            return;
        }

        var text = Model.PlainContent;

        if (fromQuote == null)
        {
            string quoted;
            text = EmailParser.RemoveQuotedText(text, out quoted);

            if (!string.IsNullOrWhiteSpace(quoted))
            {
                _parts.Add(AddDisposable(new EmailQuoteViewModel(this, Model, _language, _textProcessor)));
            }
        }
        else
        {
            _parts.Remove(fromQuote);
        }

        PopulateContent(EmailParser.CondenseWhiteSpace(text));
    }
}
