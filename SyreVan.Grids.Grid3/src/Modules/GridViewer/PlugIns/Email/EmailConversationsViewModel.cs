/*
 * Lists the email conversations and opens the chosen one as a messages view, in which each email
 * is shown through an email body view. With no plug-in, as in the editor's example, opening leaves
 * the list as it is.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
    /// <summary>The email conversations; opening one shows its emails.</summary>
    public class EmailConversationsViewModel : ConversationsViewModelBase
    {
        private readonly EmailPlugIn _plugIn;
        private readonly string _language;

        protected override string NotSynchronisedText => StringTranslator.T("Set up an email account to see your emails here.", "Grid Viewer");

        /// <summary>
        /// plugIn may be null; the null-conditional calls then give the base null message and
        /// contact managers.
        /// </summary>
        public EmailConversationsViewModel(EmailPlugIn plugIn, string language)
            : base(plugIn?.MessageManager, plugIn?.ContactManager, ContactAddressType.Email, language)
        {
            _plugIn = plugIn;
            _language = language;
        }

        public override MessageLiveCellContentViewModelBase Open()
        {
            var conversation = CurrentItem;
            if (conversation == null || _plugIn == null)
            {
                return this;
            }
            // The text processor is read once, when the conversation opens, and every email body
            // the factory makes shares it.
            var textProcessor = _plugIn.GridViewer.GridSet?.TextProcessor;
            return new MessagesViewModel(this, conversation, _plugIn.MessageManager, _plugIn.ContentStack,
                m => new EmailBodyViewModel(m, _plugIn, _language, textProcessor, conversation));
        }
    }
}
