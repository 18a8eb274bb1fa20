using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
    /// <summary>A part of an email as shown (its body, a quote, an attachment) that belongs to the email plug-in.</summary>
    public abstract class EmailMessageViewModelBase : MessageViewModelBase
    {
        protected readonly EmailPlugIn _plugIn;

        protected EmailMessageViewModelBase(Message message, EmailPlugIn plugIn, string language, TextProcessor textProcessor)
            : base(message, language, textProcessor)
        {
            _plugIn = plugIn;
        }
    }
}
