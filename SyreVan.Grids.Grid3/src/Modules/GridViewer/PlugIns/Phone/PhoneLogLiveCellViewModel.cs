/*
 * Live cell view model that exposes a phone call log for display. With a phone plug-in it shares
 * the plug-in's CallLog, which the plug-in owns and disposes. Without one it builds and owns a
 * separate log holding two sample conversations. On disposal with a plug-in, the log's current
 * conversation is marked read through the plug-in's message manager before the base class tears
 * down.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.Styles;
using System;
using System.Collections.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhoneLogLiveCellViewModel : LiveCellContentViewModel
    {
        #region Fields

        private readonly PhonePlugIn _plugIn;
        private readonly PhoneConversationsViewModel _callLog;

        /// <summary>
        /// Message text used for the missed-call sample entry below.
        /// </summary>
        public const string MissedCallText = "Missed";

        #endregion Fields

        #region Properties

        public PhoneConversationsViewModel CallLog
        {
            get { return _callLog; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The language is used only by the sample conversations, where it is passed to each
        /// ConversationViewModel; the caption and image are wrapped in a fixed caption-and-image
        /// view model for the base.
        /// </summary>
        public PhoneLogLiveCellViewModel(
            PhonePlugIn plugIn
            , string language
            , CellStyleContentViewModel styleContent
            , ICellCommandsContentViewModel commandsContent
            , CaptionAndImageCellContent captionAndImageContent
            )
            : base(
                  "Phone.Call"
                  , null
                  , CellBackgroundShape.Rectangle
                  , styleContent
                  , commandsContent
                  , new CellFixedCaptionAndImageContentViewModel(captionAndImageContent)
                  )
        {
            _plugIn = plugIn;

            if (_plugIn != null)
            {
                // The log is shared and not wrapped in AddDisposable, because the plug-in
                // registered it for its own disposal.
                _callLog = plugIn.CallLog;
            }
            else
            {
                // Created with no plug-in and registered with AddDisposable, so this cell disposes
                // the log it owns.
                _callLog = AddDisposable(new PhoneConversationsViewModel(null));

                {
                    var message = new ObservableCollection<Message>();
                    // First sample: a read inbox message with empty text, timestamped now and
                    // addressed to the sample contact name.
                    message.Add(new Message
                        (
                            null
                            , string.Empty
                            , DateTime.Now
                            , MessageStatus.InboxRead
                            , null
                            , null
                            , new[] { new MessageRecipient(ContactViewModel.SampleContactName, MessageRecipientLevel.To) }
                            , null
                            , null
                            , null
                            , true
                            )
                        );

                    // The conversation gets its phone address from a lambda that ignores the
                    // message and always returns the sample contact phone.
                    _callLog.Conversations.Add(new ConversationViewModel(message, m => new[] { ContactViewModel.SampleContactPhone }, ContactAddressType.Phone, null, null, language));
                }

                {
                    var message = new ObservableCollection<Message>();
                    // Second sample: the missed call, ten minutes older than the first and
                    // carrying Failure status.
                    message.Add(new Message
                        (
                            null
                            , MissedCallText
                            , DateTime.Now.AddMinutes(-10)
                            , MessageStatus.Failure
                            , null
                            , null
                            , new[] { new MessageRecipient(ContactViewModel.SampleContactName, MessageRecipientLevel.To) }
                            , null
                            , null
                            , null
                            , true
                            )
                        );

                    _callLog.Conversations.Add(new ConversationViewModel(message, m => new[] { ContactViewModel.SampleContactPhone }, ContactAddressType.Phone, null, null, language));
                }
            }
        }

        #endregion Constructors

        protected override void OnDispose()
        {
            if (_plugIn != null)
            {
                // A null CurrentItem means nothing is marked. The sample log is skipped because
                // there is no message manager without a plug-in.
                CallLog.CurrentItem?.MarkRead(_plugIn.MessageManager);
            }

            base.OnDispose();
        }
    }
}
