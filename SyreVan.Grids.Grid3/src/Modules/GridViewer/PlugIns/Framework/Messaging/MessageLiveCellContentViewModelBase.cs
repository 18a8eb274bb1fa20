using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    /// <summary>
    /// What a messaging live cell shows: the conversations, the messages of one conversation, an attachment... The
    /// messaging commands (next, previous, open, delete, speak...) act on the content that is current.
    /// </summary>
    public abstract class MessageLiveCellContentViewModelBase : LiveCellContentViewModelBase
    {
        public virtual bool IsLoading => false;

        internal virtual string GetTextToSpeak(out Action<int?, int?> wordStartIndexChangedCallback)
        {
            wordStartIndexChangedCallback = null;
            return null;
        }

        public void Speak(CommandExecutionContext context)
        {
            var text = GetTextToSpeak(out var wordStartIndexChangedCallback);
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            ServiceContainer.GlobalInstance.GetService<ISpeechService>()
                .Speak(text, context.GridViewer.GridSet.Locale.Settings, wordStartIndexChangedCallback);
        }

        public virtual void Next()
        {
        }

        public virtual void Previous()
        {
        }

        /// <summary>The content to show when the current item is opened; itself when there is nothing to open.</summary>
        public virtual MessageLiveCellContentViewModelBase Open() => this;

        public virtual void DeleteItem()
        {
        }

        public virtual void SaveAttachment()
        {
        }

        public virtual string GetContactAddress() => null;

        public virtual Message GetSelectedMessage() => null;
    }
}
