using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    /// <summary>
    /// A writing-area plug-in that sends and shows messages: its messages are the user's cache of the plug-in's name
    /// and its contacts the cache of the given name (SMS use the phone's contacts), and its live cells show a stack of contents that starts with the plug-in's default content.
    /// </summary>
    public abstract class MessagingPlugIn : SymbolWorkspacePlugIn<SymbolWorkspaceCore>
    {
        protected readonly ContactCacheManager _contactCacheManager;
        private LiveCellContentStack<MessageLiveCellContentViewModelBase> _contentStack;

        protected MessagingPlugIn(IPlugInDefinition definition, GridViewer gridViewer, string cacheId)
            : base(definition, gridViewer)
        {
            _contactCacheManager = GridApp.UserContacts;
            MessageManager = GridApp.UserMessages?.GetManager(definition.ID);
            ContactManager = _contactCacheManager?.GetManager(cacheId);
        }

        public MessageManager MessageManager { get; }

        public ContactManager ContactManager { get; }

        public LiveCellContentStack<MessageLiveCellContentViewModelBase> ContentStack
        {
            get
            {
                if (_contentStack == null)
                {
                    _contentStack = new LiveCellContentStack<MessageLiveCellContentViewModelBase>(AddDisposable(GetDefaultContent()));
                    _contentStack.CurrentContentChanged += OnCurrentContentChanged;
                }
                return _contentStack;
            }
        }

        protected abstract MessageLiveCellContentViewModelBase GetDefaultContent();

        public virtual void OnCurrentContentChanged(object sender, MessageLiveCellContentViewModelBase previousValue)
        {
        }

        /// <summary>
        /// Whether the text can be sent: there is text, someone to send it to, and no recipient that can't be sent to
        /// (<paramref name="recipientAlias"/>, with <paramref name="confirm"/> saying why). Otherwise the user is told.
        /// </summary>
        protected bool ValidateSend(TextBase text, bool recipientRequired, string recipientAlias, string contentType, string picturePath, CommandCategory commandCategory, string confirm)
        {
            string problem = null;
            if (text == null || string.IsNullOrWhiteSpace(text.Text))
            {
                problem = string.Format(StringTranslator.T("There is no {0} to send.", "Grid Viewer"), contentType);
            }
            else if (!recipientRequired)
            {
                problem = string.Format(StringTranslator.T("Choose who to send the {0} to.", "Grid Viewer"), contentType);
            }
            else if (!string.IsNullOrWhiteSpace(recipientAlias))
            {
                problem = string.Format(StringTranslator.T("The {0} cannot be sent to {1}.", "Grid Viewer"), contentType, recipientAlias);
                if (!string.IsNullOrWhiteSpace(confirm))
                {
                    problem += " " + confirm;
                }
            }
            if (problem == null)
            {
                return true;
            }
            Notification.Enqueue(problem, new LibrarySymbol(picturePath), commandCategory.DefaultColour);
            return false;
        }
    }
}
