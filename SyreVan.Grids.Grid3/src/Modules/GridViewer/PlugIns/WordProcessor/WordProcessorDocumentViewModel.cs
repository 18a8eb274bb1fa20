/*
 * Presents a conversation (an observable collection of messages) as a word-processor document,
 * with display text and time drawn from its first message. Setting DirtyText keeps the edited
 * text, stamps the first message with the current time and tells the message manager about the
 * conversation unless it is already the manager's first one. PlainText and TimeStamp derive a
 * one-line title and a short time from that state and are re-raised through DependsOn whenever
 * DirtyText changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor
{
    public class WordProcessorDocumentViewModel : LiveCellContentViewModelBase, ISynchronisingViewModel<ObservableCollection<Message>>, IDisposable
    {
        private readonly CultureInfo _cultureInfo;
        private readonly MessageManager _messageManager;
        private readonly ObservableCollection<Message> _model;
        /// <summary>
        /// Null until DirtyText is first set, so PlainText falls back to the first message's stored
        /// text until then.
        /// </summary>
        private string _dirtyPlainText;

        public ObservableCollection<Message> Model => _model;

        internal Message FirstMessage => Model.FirstOrDefault();

        public string DirtyText
        {
            get => _dirtyPlainText;
            set
            {
                _dirtyPlainText = value ?? string.Empty;
                // Model must contain at least one message here, because FirstMessage is
                // dereferenced without a check.
                FirstMessage.TimeStamp = DateTime.Now;

                // look if we need to update the conversation in the message manager
                if (_messageManager.Conversations.FirstOrDefault() != Model)
                {
                    // The test compares collection references, so the manager is notified only
                    // when a different conversation instance is currently first.
                    _messageManager.OnConversationChanged(Model);
                }
                
                NotifyOfPropertyChange(() => DirtyText);
            }
        }

        [DependsOn(nameof(DirtyText))]
        public string PlainText
        {
            get
            {               
                // The setter stores an empty string rather than null, so once DirtyText has been
                // set this fallback no longer applies.
                var str = (DirtyText ?? FirstMessage.PlainText);

                if (string.IsNullOrWhiteSpace(str))
                {
                    return StringTranslator.T("New document", "Grid Viewer");
                }

                // Keeps only the first non-empty line and then collapses repeated spaces, e.g. "
                // Hello   world\r\nNext" becomes "Hello   world", and the loop turns it into
                // "Hello world".
                str = str.Trim().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).First().Trim();

                while (str.Contains("  "))
                {
                    str = str.Replace("  ", " ");                    
                }

                return str;
            }
        }

        /// <summary>
        /// Uses the day text from FormatMessageDay when it is non-null, otherwise the culture's
        /// short time ("t") pattern.
        /// </summary>
        [DependsOn(nameof(DirtyText))]
        public string TimeStamp => MessageViewModelBase.FormatMessageDay(FirstMessage.TimeStamp, _cultureInfo) ?? FirstMessage.TimeStamp.ToString("t", _cultureInfo);

        public WordProcessorDocumentViewModel(ObservableCollection<Message> message, MessageManager messageManager, CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;
            _messageManager = messageManager;
            _model = message;          
        }
    }
}
