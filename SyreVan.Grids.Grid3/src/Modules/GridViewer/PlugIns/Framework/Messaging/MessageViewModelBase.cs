using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging
{
    /// <summary>One message of a conversation as shown: its text, with symbols where the message has them or the language finds them.</summary>
    public abstract class MessageViewModelBase : ViewModelBase, ISynchronisingViewModel<Message>
    {
        protected readonly string _language;
        protected readonly TextProcessor _textProcessor;
        private SymbolTextBlockViewModel _content;

        protected MessageViewModelBase(Message message, string language, TextProcessor textProcessor)
        {
            Model = message;
            _language = language;
            _textProcessor = textProcessor;
        }

        public Message Model { get; }

        public DateTime TimeStamp => Model.TimeStamp;

        public virtual SymbolTextBlockViewModel Content
        {
            get => _content;
            set
            {
                _content = value;
                NotifyOfPropertyChange(nameof(Content));
            }
        }

        /// <summary>Shows the message's own symbol text, or the given plain text (else the message's) symbolised.</summary>
        protected void PopulateContent(string plainText)
        {
            Content = new SymbolTextBlockViewModel(CreateDocumentFromMessage(Model.Content, plainText ?? Model.PlainContent, _textProcessor));
        }

        public static Document CreateDocumentFromMessage(TextBase content, string plainContent, TextProcessor textProcessor)
        {
            if (content is Document document)
            {
                return (Document)document.Clone();
            }
            var result = DocumentController.CreateDocument(content?.Text ?? plainContent ?? string.Empty);
            if (content == null && textProcessor != null)
            {
                result.Symbolise(textProcessor);
            }
            return result;
        }

        internal string GetTextToSpeak() => Model.PlainText;

        /// <summary>The day a message was sent, as a list of messages names it: none for today, else the weekday within a week, else the date.</summary>
        public static string FormatMessageDay(DateTime timeStamp, System.Globalization.CultureInfo cultureInfo)
        {
            var days = (DateTime.Today - timeStamp.Date).TotalDays;
            if (days < 1)
                return null;
            return days < 7 ? timeStamp.ToString("dddd", cultureInfo) : timeStamp.ToString("d", cultureInfo);
        }

        /// <summary>A message's text on one line: runs of white space (line breaks included) become one space.</summary>
        public static string FormatMessagePreview(string text)
        {
            return text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ").Trim();
        }

        /// <summary>The content opening this part of the message shows; none by default.</summary>
        internal virtual MessageLiveCellContentViewModelBase Open() => null;
    }
}
