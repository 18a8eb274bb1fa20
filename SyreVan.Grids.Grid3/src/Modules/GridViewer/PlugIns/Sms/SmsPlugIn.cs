/*
 * Defines and runs the SMS plug-in. The definition registers a messages live cell, a notification
 * cell, a contacts auto-content cell and a workspace, and it builds the plug-in from saved state.
 * The plug-in keeps a content stack of conversation and message views and keeps the banner naming
 * the current partner up to date. Outgoing texts are queued as New messages whose IDs come from a
 * pool of nine temporary IDs. Message IDs also carry state: a suffix marks a send attempt and an
 * ID that parses as a GUID marks a failed send. ValidateSmsCache drops duplicate and invalid
 * entries from a loaded cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Services;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms
{
   public class SmsPlugInDefinition : PlugInDefinitionBase<SmsPlugIn>
   {
      internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.Medicare | EnabledPlugInSet.MedicareBionics;

      public override string ID => nameof( Sms );

      public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;

      public SmsPlugInDefinition()
      {

         RegisterLiveCell( SyreVan.Grids.Storage.PlugIns.Sms.LiveCells.MessagesLiveCellInfo.Instance,
                           SmsLiveCellViewModel.Create );


         RegisterLiveCell( SyreVan.Grids.Storage.PlugIns.Sms.LiveCells.SmsNotificationLiveCellInfo.Instance,
                           ( plugIn, parameters ) => new SmsNotificationImageContentViewModel( plugIn,
                                                                                               parameters.Model?.CaptionAndImage ) );

         RegisterAutoContentCell( SyreVan.Grids.Storage.PlugIns.Sms.AutoContentCells.SmsContactsAutoContentInfo.Instance,
                                  SmsAutoContentSource.CreateSampleContent,
                                  () => new SmsAutoContentSource( this ),

                                  true );

         // The edit-mode text is SmsToText formatted with NobodyText, so the preview names no
         // recipient.
         RegisterWorkspace( SyreVan.Grids.Storage.PlugIns.Sms.WorkspaceCells.SmsWorkspaceInfo.Instance,
                           ( plugIn, parameters ) => new SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace.SymbolWorkspaceCellViewModel( SyreVan.Grids.Storage.PlugIns.Sms.WorkspaceCells.SmsWorkspaceInfo.Instance,
                                                                     plugIn?.Core,
                                                                     parameters.WithEditModeText( string.Format( SmsPlugIn.SmsToText, SmsPlugIn.NobodyText ) ) ) );


         CommandHandler = new SmsCommandHandler( this );
      }

      public override IPlugIn CreatePlugIn( GridViewer gridViewer, GridViewerPlugInState plugInState )
      {
         // plugInState must be an SmsPluginState or null; any other type throws
         // InvalidCastException here.
         return new SmsPlugIn( this, gridViewer, (SmsPluginState) plugInState );
      }
   }

   public class SmsPlugIn : MessagingPlugIn
   {
      internal static string SmsToText = StringTranslator.T("New SMS to: {0}", "Grid Viewer", null, null );
      internal static string NobodyText = StringTranslator.T("(nobody)", "Grid Viewer", null, null );

      private const string _newMessageId = "MsgToSendTempId";
      private const string _sendAttemptedId = "[SendAttempted]";
      private const int _pendingMessagesToSendLimit = 9;

      internal static bool IsNewMessageWaitingToSend(Message msg)
      {
         // True for an ID such as "MsgToSendTempId3", and also once the send-attempt suffix is
         // appended, because Contains matches the prefix anywhere in the ID.
         return msg.Status == MessageStatus.New && msg.Id.Contains(_newMessageId);
      }

      internal static bool IsFailedToSendMessage(Message msg)
      {
         // Only the ID's shape decides this; a null ID makes TryParse return false.
         return Guid.TryParse(msg.Id, out _);
      }
      internal static bool HasAttemptedToSend(Message msg)
      {
         return msg.Id.Contains(_sendAttemptedId);
      }

      internal static void MarkAsSendAttempted(Message msg)
      {
         if (!HasAttemptedToSend(msg))
         {
            // The check keeps the suffix from being added twice, e.g. "MsgToSendTempId0" becomes
            // "MsgToSendTempId0[SendAttempted]" once and then stays that way.
            msg.Id += _sendAttemptedId;
         }
      }

      public SmsPlugIn(SmsPlugInDefinition definition, 
                       GridViewer gridViewer, 
                       SmsPluginState plugInState )
         : base( definition, gridViewer, "Phone" )
      {
         // Saved state is applied before the event subscription and the first banner update.
         plugInState?.ApplyTo(this);
            
         AddDisposableEventHandler( h =>
                                    {
                                       _contactCacheManager.ResolveChanged += h;
                                    },
                                    h =>
                                    {
                                       _contactCacheManager.ResolveChanged -= h;
                                    },
                                    OnResolvedChanged );

         // Sets the banner once at construction so it is correct before any contact resolution
         // event arrives.
         OnResolvedChanged(this, EventArgs.Empty);
      }

      protected override MessageLiveCellContentViewModelBase GetDefaultContent()
      {
         return new SmsConversationsViewModel( this );
      }

      public override void OnCurrentContentChanged(object sender, MessageLiveCellContentViewModelBase previousValue)
      {
         // A content change reuses the banner update, so moving between the conversations list and
         // a conversation refreshes the partner name.
         OnResolvedChanged(sender, EventArgs.Empty);
      }

      private void OnResolvedChanged(object sender, EventArgs e)
      {
         var currentMessage = ContentStack.CurrentContent as MessagesViewModel;

         // Only a MessagesViewModel supplies a partner; any other current content, or a null
         // caption, shows "(nobody)".
         Core.BannerText = string.Format( SmsToText, currentMessage?.Conversation.PartnersCaption ?? NobodyText );
      }

      protected override AutoContentSource CreateAutoContentSource( string autoContentType )
      {
         switch( autoContentType )
         {
            case "Sms.Contacts":
               return new SmsAutoContentSource( Definition );
            default:
               return null;
         }
      }

      internal void Forward()
      {
         // Nothing happens when no message is selected.
         var message = ContentStack.CurrentContent.GetSelectedMessage();
         if( message == null ) return;

         var document = MessageViewModelBase.CreateDocumentFromMessage(message.Content, message.PlainContent, TextProcessor);

         // Clearing first makes the forwarded message replace any text already typed, instead of
         // being appended to it.
         Core.SymbolTextBox.Controller.Clear();
         Core.SymbolTextBox.Controller.Insert( document, false );

         if( ContentStack.CurrentContent is MessagesViewModel )
         {
            // send user back to conversations
            ContentStack.Pop();
         }
      }

      internal void Send()
      {
         var document = GetText();

         // The address is null unless a conversation view is current.
         var address = ( ContentStack.CurrentContent as MessagesViewModel )?.GetContactAddress();

         if(Send(address, document))
         {
            // The text box is cleared on the UI thread, and only after a successful queue, so the
            // typed text stays after a failed send.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => Core.SymbolTextBox.Controller.Clear());
         }
      }

      internal bool Send( string address, TextBase text )
      {
         string displayAddress = null;

         // displayAddress is set to the raw address only when the address is non-blank and
         // ValidatePhoneNumber returns blank for it; in every other case it stays null.
         if( !String.IsNullOrWhiteSpace( address ) )
         {
            if( String.IsNullOrWhiteSpace( ContactViewModel.ValidatePhoneNumber( address ) ) )
            {
               // might be an alias
               displayAddress = address;
            }
         }

         if( !ValidateSend( text, 
                            recipientRequired: !String.IsNullOrWhiteSpace( address ),
                            recipientAlias: displayAddress,
                            contentType: StringTranslator.T("SMS", "Grid Viewer", null, null ), 
                            picturePath: "[GRID3X]sms-message.wmf",
                            commandCategory: CommandCategories.Sms,
                            confirm: null ) )
         {
            return false;
         }

         var msg = CreateNewMessageToSend( text.Text, address );

         // Null means all nine temporary IDs are already taken; the text stays unsent and the
         // caller is told it failed.
         if( msg == null )
         {
            return false;
         }

         MessageManager.Add( new[]
                             {
                                msg
                             } );

         return true;
      }

      internal void Open( string contactAddress )
      {
         // Opening the conversation that is already shown does nothing; opening a different one
         // pops it first so the conversations list is on top again.
         if( ContentStack.CurrentContent is MessagesViewModel existingMessages )
         {
            if( existingMessages.GetContactAddress() == contactAddress )
            {
               return;
            }

            ContentStack.Pop();
         }

         // A blank address leaves the conversations list showing after any pop.
         if( !String.IsNullOrWhiteSpace( contactAddress ) )
         {
            var language = GridViewer.GridSet?.Settings?.Language;

            // This cast assumes the conversations view is current at this point; any other content
            // throws InvalidCastException.
            var conversationsViewModel = (SmsConversationsViewModel) ContentStack.CurrentContent;

            // An already loaded conversation whose first partner address matches is reused, and
            // SingleOrDefault throws if more than one matches. Otherwise a new one is built from
            // the manager's stored conversation for that address and registered through
            // AddDisposable.
            var conversation = conversationsViewModel.Conversations.SingleOrDefault( c => c.PartnerAddresses.FirstOrDefault() == contactAddress ) ??
                               AddDisposable( new ConversationViewModel( MessageManager.GetConversation( contactAddress ),
                                                                         m => new[]
                                                                              {
                                                                                 contactAddress
                                                                              },
                                                                         contactAddressType: ContactAddressType.Phone,

                                                                         contactManager: this.ContactManager,
                                                                         userContacts: GridApp.UserContacts,
                                                                         language: language) );

            ContentStack.CurrentContent = new MessagesViewModel( conversationsViewModel,
                                                                 conversation,
                                                                 MessageManager,
                                                                 ContentStack,
                                                                 m => new SmsMessageViewModel( m, language, this.GridViewer.GridSet?.TextProcessor ) );
         }
      }

      protected override IWorkspacePlugInState CreatePlugInState()
      {
         return new SmsPluginState();
      }

      private Message CreateNewMessageToSend( string messageBody, string address )
      {
         // find the first ID available by 'brute force' looping through ID names
         var existingIds = MessageManager.GetMessages(null).Select(m => m.Id).ToList();

         // Tries "MsgToSendTempId0" through "MsgToSendTempId8" in order; e.g. with IDs 0 and 1
         // taken it picks "MsgToSendTempId2", and with all nine taken it returns null.
         var safeId = Enumerable.Range(0, _pendingMessagesToSendLimit)
                                .Select(i => $"{_newMessageId}{i}")
                                .FirstOrDefault(id => !existingIds.Contains(id));

         if(safeId != null)
         {
            // this message will be sent once the connection is live
            // until then, the plug-in shows this message as pending (For example, in bubbles cell showing 'No Connection')
            return new Message( null,
                                messageBody,
                                DateTime.Now,
                                MessageStatus.New,
                                safeId,
                                null,
                                new MessageRecipient[]
                                {
                                   new(address, MessageRecipientLevel.To)
                                },
                                null,
                                null,
                                null,
                                true);
         }

         Logger.Instance.Error( "Failed to create a unique ID for new sms message to send, possibly too many pending mesages" );
         return null;
      }

      public static void ValidateSmsCache( MessageCache messageCache )
      {
         // Messages are grouped by ID, so a repeated ID forms one group.
         var messageGroups = messageCache.Messages.GroupBy( m => m.Id ).ToList();
         
         // gathering valid messages to move to main message cache
         foreach( var group in messageGroups)
         {
            Message msg = null;

            if( group.Count() > 1 )
            {
               // Newest first: with three copies of an ID, the log reports 2 removed and the
               // newest copy is kept and then checked for validity.
               var orderedMessages = group.OrderByDescending( m => m.TimeStamp ).ToList();

               Logger.Instance.Info( $"Removing {orderedMessages.Count - 1} messages with duplicate message ID - {group.Key}" );

               // remove all messages which are older than the latest message
               foreach( var invalidMessage in orderedMessages.Skip( 1 ) )
               {
                  messageCache.Messages.Remove( invalidMessage );
               }

               msg = orderedMessages.FirstOrDefault();
            }
            else
            {
               msg = group.Single();
            }

            // remove invalid messages
            if( !IsValidMessage( msg ) )
            {
               Logger.Instance.Warn( $"Removing invalid message from Sms message cache - MsgId:{msg.Id} Status:{msg.Status}" );
               messageCache.Messages.Remove( msg );
            }
         }
      }

      private static bool IsValidMessage( Message msg )
      {
         // A blank ID is invalid; New and Waiting messages also need at least one recipient, and
         // every other status is valid.
         if(
            String.IsNullOrWhiteSpace( msg.Id ) )
         {
            return false;
         }

         switch( msg.Status )
         {
            case MessageStatus.New:
            case MessageStatus.Waiting:
               return msg.Recipients != null &&
                      msg.Recipients.Any();
         }

         return true;
      }
   }
   /// <summary>
   /// CreatePlugInState produces this type and CreatePlugIn casts saved state back to it; it adds
   /// nothing to the generic workspace state.
   /// </summary>
   public class SmsPluginState : SymbolWorkspacePlugInState<SmsPlugIn, SymbolWorkspaceCore>
   {
   }
}
