/*
 * Provides the SMS messages live cell. A static factory unpacks the fabrication parameters into
 * the constructor, which passes "Sms.Messages" to the stack base. In edit mode the cell shows a
 * fixed sample conversation, built in memory, with one sent and one received message against a
 * translated placeholder partner. SmsMessageViewModel renders each message: a message with a
 * recipient list counts as outgoing and is right-aligned, and its content is filled lazily on the
 * first read.
 */
using System;
using System.Collections.ObjectModel;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms
{
   public class SmsLiveCellViewModel : LiveCellContentStackViewModel< MessageLiveCellContentViewModelBase >
   {
      /// <summary>
      /// A null Model yields null caption-and-image content rather than an exception.
      /// </summary>
      public static LiveCellContentViewModel Create( SmsPlugIn plugIn, LiveCellFabricationParameters parameters )
      {
         return new SmsLiveCellViewModel( plugIn, parameters.Language, parameters.TextProcessor, 
                                          parameters.Style, parameters.Commands, parameters.Model?.CaptionAndImage );
      }

      public SmsLiveCellViewModel( SmsPlugIn plugIn, string language, TextProcessor textProcessor,
                                   CellStyleContentViewModel styleContent, ICellCommandsContentViewModel commandsContent,
                                   CaptionAndImageCellContent captionAndImageContent )

         : base( plugIn, language, "Sms.Messages", textProcessor, styleContent,
                 commandsContent, captionAndImageContent )
      {

      }

      protected override MessageLiveCellContentViewModelBase CreateEditModeViewModel( string language, TextProcessor textProcessor )
      {
         var dummyPartner = StringTranslator.T("SMS conversation", "Grid Editor",
                                               null, null);

         // The sent sample has a null sender and a recipient list, and the received one has a
         // sender and null recipients; this is what makes IsOutgoing true only for the first. The
         // sent message is stamped 10 minutes before the received one.
         var messages = new ObservableCollection<Message>
                        {
                           new Message(
                              null,
                              StringTranslator.T("Example sent message.", "Grid Editor", null, null),
                              DateTime.Now.AddMinutes(-10),
                              MessageStatus.Sent,
                              null,
                              null,
                              new MessageRecipient[]
                              {
                                 new(dummyPartner, MessageRecipientLevel.To)
                              },
                              null,
                              null,
                              null,
                              true),

                           new Message(
                              dummyPartner,
                              StringTranslator.T("Example received message.", "Grid Editor",
                                                 null, null),
                              DateTime.Now,
                              MessageStatus.Received,
                              null,
                              null,
                              null,
                              null,
                              null,
                              null,
                              true)
                        };

         // The partner resolver ignores its argument and always returns the placeholder partner.
         var conversation = new ConversationViewModel( messages,
                                                       _ => new[]
                                                            {
                                                               dummyPartner
                                                            },
                                                       ContactAddressType.Phone,
                                                       language: language );

         // Null is passed for the other constructor arguments, and each sample message is wrapped
         // in an SmsMessageViewModel with the same language and text processor.
         return new MessagesViewModel( null, conversation, null, null, m => new SmsMessageViewModel( m, language, textProcessor ) );
      }
   }

   public class SmsMessageViewModel : MessageViewModelBase
   {
      private bool _populatedContent;

      public bool IsOutgoing => Model.Recipients != null;
      public TextAlignment Alignment => IsOutgoing ? TextAlignment.Right : TextAlignment.Left;

      public SmsMessageViewModel( Message message, string language, TextProcessor textProcessor )
         : base( message, language, textProcessor )
      {

      }

      public override SymbolTextBlockViewModel Content
      {
         get
         {
            // The flag is set before PopulateContent runs, so a read of Content made during
            // population does not populate a second time; after the first read, PlainContent is
            // never parsed again.
            if( !_populatedContent )
            {
               _populatedContent = true;
               PopulateContent( Model.PlainContent );
            }

            return base.Content;
         }
         set => base.Content = value;
      }
   }
}
