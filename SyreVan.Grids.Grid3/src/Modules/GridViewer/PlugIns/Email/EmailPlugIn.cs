/*
 * Runs the email side of messaging: it holds the recipient list, the message being replied to and
 * the message being forwarded, presses or releases a grid indicator for each recipient address,
 * and keeps the workspace banner in step. The constructor applies any saved state, creates the
 * email connector as a disposable and starts synchronisation on a background task. ReplyToMessage
 * and the ForwardTo setter clear each other's target, and both rebuild the recipients. Send
 * validates, queues a message with Sending status in MessageManager, and on success resets the
 * workspace on the UI thread.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.Properties;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.Partitioning;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.PlugIns.Email;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Services;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using System.Globalization;
using SyreVan.Grids.Storage.Grid3.Common.UI;
using SyreVan.Grids.Storage.Grid3.UI;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
	public class EmailPlugIn : MessagingPlugIn
	{
		#region Fields

		private readonly IEmailConnectorService _connector;
		/// <summary>
		/// Each entry's address indicator is set to Pressed when it is added through AddRecipient
		/// and to Released when it is removed through RemoveRecipient.
		/// </summary>
		private readonly List<MessageRecipient> _recipients;
		private Message _forwardTo;
		/// <summary>
		/// These format strings are translated once, when the type is initialised. UpdateBannerText
		/// fills {0} with the resolved recipients, and NobodyText stands in when there is no To
		/// recipient.
		/// </summary>
		internal static string EmailToText = StringTranslator.T("New email to: {0}", "Grid Viewer");
		internal static string ReplyToText = StringTranslator.T("Reply to: {0}", "Grid Viewer");
		internal static string ForwardToText = StringTranslator.T("Forward to: {0}", "Grid Viewer");
		internal static string NobodyText = StringTranslator.T("(nobody)", "Grid Viewer");

		#endregion Fields

		#region Events

		/// <summary>
		/// Raised at the end of every ReplyToMessage call, including one that clears the reply with
		/// null.
		/// </summary>
		internal event EventHandler ReplyToChanged;

		#endregion Events

		#region Properties

		internal Message ReplyTo { get; private set; }
		internal IEmailConnectorService Connector
		{
			get
			{
				return _connector;
			}
		}

		public List<MessageRecipient> Recipients
		{
			get { return _recipients; }
		}

		#endregion Properties

		#region Constructors

		public EmailPlugIn(EmailPlugInDefinition definition, GridViewer gridViewer, EmailPluginState plugInState)
			: base(definition, gridViewer, definition.ID)
		{
			if (plugInState != null) plugInState.ApplyTo(this);
			_recipients = new List<MessageRecipient>();
			_connector = AddDisposable(ServiceProvider.CreateService<IEmailConnectorService>());

			// Use app account
			if (ContactManager != null)
			{
				// The callback reads the user's email settings on each call, so the account
				// address follows any later settings change.
				ContactManager.AccountAddressCallback = () => GridApp.User.Settings.EmailSettings.GetEmailAddress();
			}
			// The banner text is refreshed whenever the contact cache resolves names. The handler
			// is registered with matching add and remove delegates.
			AddDisposableEventHandler(h => _contactCacheManager.ResolveChanged += h, h => _contactCacheManager.ResolveChanged -= h, (s, e) => UpdateBannerText());
			UpdateBannerText();
			// Sync
			if (MessageManager != null)
			{
				// Started on the thread pool and not awaited, so the constructor returns before
				// synchronisation finishes.
				Task.Run(() => _connector.EnableSynchronisation(ContactManager, MessageManager));
			}
		}
		#endregion Constructors

		#region PlugInBase Overrides
		
		/// <summary>
		/// GridSet?. passes a null language when the viewer has no grid set.
		/// </summary>
		protected override MessageLiveCellContentViewModelBase GetDefaultContent()
		{
			// Must be new instance
			return new EmailConversationsViewModel(this, GridViewer.GridSet?.Settings.Language);
		}

		/// <summary>
		/// Only "Email.Contacts" yields a source. Any other type gives null.
		/// </summary>
		protected override AutoContentSource CreateAutoContentSource(string autoContentType)
		{
			switch (autoContentType)
			{
				case "Email.Contacts":  
					return new EmailAutoContentSource(Definition, this);
				default:
					return null;
			}
		}

		protected override IWorkspacePlugInState CreatePlugInState()
		{
			return new EmailPluginState();
		}
		#endregion PlugInBase Overrides

		#region Reply

		/// <summary>
		/// Old recipients are removed first, which releases their indicators. For
		/// EmailReplyType.Sender, if the sender is the account's own address, only the first
		/// partner is kept. Otherwise the sender alone becomes a To recipient. A null message
		/// clears the reply and its recipients but leaves ForwardTo as it is.
		/// </summary>
		internal void ReplyToMessage(Message message, EmailReplyType replyType = EmailReplyType.Default)
		{
			ReplyTo = message;

			RemoveRecipients();
			if (ReplyTo != null)
			{
				var partners = ConversationsViewModelBase.GetPartners(ReplyTo, ContactManager);
				if (replyType == EmailReplyType.Sender)
				{
					if (ContactManager.IsAccountAddress(message.Sender))
					{
						partners = partners.Take(1);
					}
					else
					{
						partners = new[] { new MessageRecipient(message.Sender, MessageRecipientLevel.To) };
					}
				}

				// This must come before the recipients are added, because the ForwardTo setter
				// removes all recipients.
				ForwardTo = null;
				foreach (var recipient in partners)
				{
					AddRecipient(recipient);
				}
			}
			UpdateBannerText();

			// Raise
			if (ReplyToChanged != null) ReplyToChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// A non-null value clears the recipients and the reply, then loads the editor with a
		/// header block followed by the forwarded content. It also takes over the first attachment,
		/// or null if there is none. Setting null clears the recipients and refreshes the banner.
		/// </summary>
		internal Message ForwardTo
		{
			get
			{
				return _forwardTo;
			}
			set
			{
				_forwardTo = value;

				RemoveRecipients();
				if (_forwardTo != null)
				{
					// ReplyToMessage(null) does not touch ForwardTo, so this call does not loop
					// back into the setter.
					ReplyToMessage(null);

					// Create document
					var language = GridViewer.GridSet.Settings.Language;
					var cultureInfo = GridViewer.GridSet.CultureInfo;
					var builder = new StringBuilder();
					// AppendLine(Environment.NewLine) writes two line breaks, leaving blank lines
					// above the header for the user's own text.
					builder.AppendLine(Environment.NewLine);

					builder.AppendLine(StringTranslator.T("----------Forwarded message----------", "Email"));
					builder.AppendLine(string.Format(StringTranslator.T("From: {0}", "Email"), _forwardTo.Sender));
					// "m" is the month-day pattern and "t" is the short time pattern, both in the
					// grid set's culture.
					builder.AppendLine(string.Format(StringTranslator.T("Date: {0} at {1}", "Email"), _forwardTo.TimeStamp.ToString("m", cultureInfo), _forwardTo.TimeStamp.ToString("t", cultureInfo)));
					builder.AppendLine(string.Join(Environment.NewLine,
						EmailParser.ResolveRecipients(_forwardTo.Recipients, MessageRecipientLevel.To, StringTranslator.T("To: ", "Grid Viewer", null, language), ContactManager, _contactCacheManager, language, false),
						EmailParser.ResolveRecipients(_forwardTo.Recipients, MessageRecipientLevel.Cc, StringTranslator.T("Cc: ", "Grid Viewer", null, language), ContactManager, _contactCacheManager, language, false)));
					builder.AppendLine();

					var document = DocumentController.CreateDocument(builder.ToString());

					var newText = MessageViewModelBase.CreateDocumentFromMessage(_forwardTo.Content, _forwardTo.PlainContent, TextProcessor);
					if (newText != null)
					{
						// Content over 5000 characters is cut at the end. For example, 7200
						// characters lose 2200 starting at position 5000.
						const int maxLength = 5000;
						if (newText.Text.Length > maxLength)
						{
							DocumentController.Delete(newText, maxLength, newText.Text.Length - maxLength);
						}

						// Falls back to the default TextAlignment when the controller has none.
						DocumentController.Insert(document, document.Text.Length, newText, Core.SymbolTextBox.Controller.TextStyle, Core.SymbolTextBox.Controller.TextAlignment ?? default(TextAlignment));
					}
					Core.SymbolTextBox.Document = document;

					// Select the start
					Core.SymbolTextBox.Controller.InsertionPoint = 0;
					// Also take over any attachments
					Core.Attachment = _forwardTo.Attachments?.FirstOrDefault()?.File;
				}
				UpdateBannerText();
			}
		}

		/// <summary>
		/// Removes one recipient at a time through RemoveRecipient so that each indicator is
		/// released. It loops on First because the list shrinks on every pass.
		/// </summary>
		private void RemoveRecipients()
		{
			while (_recipients.Any())
			{
				RemoveRecipient(_recipients.First());
			}
		}

		/// <summary>
		/// Builds a key that matches ToggleContactCommandDefinition indicators whose parameters
		/// carry this address, read back with GetContactAddress.
		/// </summary>
		internal static CommandDefinitionIndicatorStateKey<string> CreateIndicatorStateKey(string address)
		{
			return new CommandDefinitionIndicatorStateKey<string>(ToggleContactCommandDefinition.Instance, c => ToggleContactCommandDefinition.GetContactAddress(c.Parameters), address, address);
		}

		#endregion Reply

		#region Workspace Handling

		/// <summary>
		/// The banner is "Reply to:" when replying, otherwise "Forward to:" when forwarding,
		/// otherwise "New email to:". A missing To list becomes "(nobody)", and a null Cc list is
		/// dropped by the Where filter.
		/// </summary>
		private void UpdateBannerText()
		{
			var language = GridViewer.GridSet.Settings.Language;
			var text = string.Join(", ", new[] { EmailParser.ResolveRecipients(_recipients, MessageRecipientLevel.To, string.Empty, ContactManager, _contactCacheManager, language, true) ?? NobodyText, EmailParser.ResolveRecipients(_recipients, MessageRecipientLevel.Cc, string.Empty, ContactManager, _contactCacheManager, language, true) }.Where(s => s != null));
			Core.BannerText = string.Format(ReplyTo != null ? ReplyToText : ForwardTo != null ? ForwardToText : EmailToText, text);
		}

		/// <summary>
		/// Adds the recipient and also passes it to the connector as an email-address contact,
		/// using the recipient's address as its identifier.
		/// </summary>
		internal void SetRecipient(MessageRecipient recipient)
		{
			AddRecipient(recipient);
			Connector.OnContactsReceived(new[] { new Contact(recipient.Address, recipient.Name, null, ContactAddressType.EmailAddress, recipient.Address) });

			UpdateBannerText();
		}
		/// <summary>
		/// Matching is an exact, case-sensitive address comparison. ToArray takes a snapshot so the
		/// list can be changed while removing. A new address is added at To level.
		/// </summary>
		public void ToggleRecipient(string address)
		{
			// Contains?
			var removes = _recipients.Where(r => r.Address == address).ToArray();
			if (removes.Any())
			{
				foreach (var recipient in removes)
				{
					RemoveRecipient(recipient);
				}
			}
			else
			{
				AddRecipient(new MessageRecipient(address, MessageRecipientLevel.To));
			}

			UpdateBannerText();
		}

		private void AddRecipient(MessageRecipient recipient)
		{
			_recipients.Add(recipient);
			GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(recipient.Address), IndicatorStatus.Pressed);
		}

		private void RemoveRecipient(MessageRecipient recipient)
		{
			_recipients.Remove(recipient);
			GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(recipient.Address), IndicatorStatus.Released);
		}

		/// <summary>
		/// The subject prefix is a translated "Re: " when replying, "Fwd: " when forwarding, and
		/// null otherwise. The conversation ids come from the reply or forward target. The UI is
		/// reset only when Send returns true.
		/// </summary>
		internal void Send()
		{
			// Get text
			var document = GetText();

			const string reply = "Re: ";
			const string forward = "Fwd: ";
			var prefix = ReplyTo != null ? StringTranslator.T(reply) : ForwardTo != null ? StringTranslator.T(forward) : null;
			var subject = EmailParser.GetSubject(document.Text, ReplyTo ?? ForwardTo, prefix);

			// Send
			if (Send(_recipients.ToArray(), document, subject, (ReplyTo ?? ForwardTo)?.Conversations, Core.Attachment))
			{
				ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
				{
					CancelCommand();
				});
			}
		}

		/// <summary>
		/// Arguments are evaluated left to right, so the search for the first invalid address runs
		/// before inValidAddressReason is read. Validation therefore receives the reason set by
		/// IsValidAddress for that address. The method returns false if ValidateSend rejects the
		/// send.
		/// </summary>
		internal bool Send(MessageRecipient[] recipients, TextBase message, string subject = null, IEnumerable<string> conversationIds = null, FileData attachment = null)
		{
			// Validate
			string inValidAddressReason = null;
			if (!ValidateSend(message, recipients.Length != 0, recipients.Select(r => r.Address).FirstOrDefault(a => !_connector.IsValidAddress(a, out inValidAddressReason)), StringTranslator.T("email"), "[GRID3X]mail.wmf", CommandCategories.Email, inValidAddressReason)) return false;

			// Create temp message
			var id = Guid.NewGuid().ToString();
			conversationIds = conversationIds ?? new[] { id };
			// The message is queued with Sending status and the local time. The symbol document is
			// kept only when ShowSymbols is on, and the subject is derived from the text when none
			// is given.
			MessageManager.Add(new[] { new Message(ContactManager.AccountAddress, message.Text, DateTime.Now, MessageStatus.Sending, id, subject ?? EmailParser.GetSubject(message.Text, null, null), recipients, conversationIds, attachment == null ? null : new[] { attachment }, GridViewer.GridSet.Settings.ShowSymbols ? message : null, true) }, true);

			return true;
		}

        /// <summary>
        /// Clears the forward, then the reply together with its recipients, then the editor text
        /// and the attachment.
        /// </summary>
        private void CancelCommand()
        {
            ForwardTo = null;
            ReplyToMessage(null);
            // Clear
            Core.SymbolTextBox.Controller.Clear();
            Core.Attachment = null;
        }
        #endregion Workspace Handling
    }
}
