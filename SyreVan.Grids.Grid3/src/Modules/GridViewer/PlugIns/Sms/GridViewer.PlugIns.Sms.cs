/*
 * Adds SMS messaging to the grid viewer. An auto-content source turns phone-number contacts into
 * cells, and each cell's command selects that number. A command handler maps the SMS commands onto
 * the plug-in's content stack: navigation, speak and delete act on the current content, Open
 * replaces the current content with the model it returns, and Back pops. SmsConversationsViewModel
 * lists conversations, reports loading while the phone service syncs SMS, and opens a
 * MessagesViewModel for the selected conversation. Edit, forward and select-contact run on the UI
 * thread, and the other commands use the handler's default.
 */
using SyreVan.Grids.Grid3.GridPhoneService;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns.Sms;
using SyreVan.Grids.Storage.PlugIns.Sms.AutoContentCells;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms
{
    public class SmsAutoContentSource : ContactsAutoContentSourceBase
    {
        /// <summary>
        /// Builds placeholder contact content whose display name is the translated format filled
        /// with index, so index 3 gives "SMS contact 3" in English.
        /// </summary>
        public static CellContentBase CreateSampleContent(int index) =>
            new ContactCellContent(new Contact { DisplayName = string.Format(StringTranslator.T("SMS contact {0}", "Auto Content"), index) });


        /// <summary>
        /// Passes ContactAddressType.Phone to the base, so the contacts behind these cells are read
        /// by phone address.
        /// </summary>
        public SmsAutoContentSource(Framework.IPlugInDefinition plugInDefinition) 
            : base(ContactAddressType.Phone) { }

        public override Storage.PlugIns.Framework.SpecialCells.AutoContentInfoDefinitionBase CellInfo => SmsContactsAutoContentInfo.Instance;

        /// <summary>
        /// Each contact cell gets a SelectContact command carrying the cell's address as its
        /// number, which SmsCommandHandler routes to plugIn.Open.
        /// </summary>
        protected override Command GetCommand(ContactCellContent cellContent)
        {
            var result = new Command(SelectContactCommandDefinition.Instance);
            SelectContactCommandDefinition.SetNumber(result.Parameters, cellContent.Address);
            return result;
        }
    }

    /// <summary>
    /// Every command is registered in the constructor as a lambda that receives the SMS plug-in,
    /// the command context and the command's parameters.
    /// </summary>
    class SmsCommandHandler : SymbolWorkspaceCommandHandler<SmsPlugInDefinition, SmsPlugIn, SymbolWorkspaceCore>
    {
        public SmsCommandHandler(SmsPlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            AddCommandImplementation(PreviousCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.ContentStack.CurrentContent.Previous();
            });
            AddCommandImplementation(NextCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.ContentStack.CurrentContent.Next();
            });
            AddCommandImplementation(SpeakCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.ContentStack.CurrentContent.Speak(context);
            });
            AddCommandImplementation(OpenCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // transition to the new model 
                var newModel = plugIn.ContentStack.CurrentContent.Open();
                // Assigning the result makes it the content the later Previous, Next, Speak and
                // Delete commands act on.
                plugIn.ContentStack.CurrentContent = newModel;
            });
            AddCommandImplementation(BackCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // back up one 
                if (plugIn.ContentStack.CanPop)
                {
                    plugIn.ContentStack.Pop();
                }
            });
            AddCommandImplementation(EditContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
            {
                // the currently selected item
                var address = plugIn.ContentStack.CurrentContent.GetContactAddress();

                // Hands editing to the Contacts plug-in, asking it to treat the current item's
                // address as a phone number.
                context.GridViewer.PlugInManager.GetPlugIn<ContactsPlugIn>().EditContact(address, ContactAddressType.Phone, "Phone");

            }

            );
            AddCommandImplementation(DeleteCommandDefinition.Instance, (plugIn, context, parameters) =>

            {
                plugIn.ContentStack.CurrentContent.DeleteItem();
            }

            );
            AddCommandImplementation(ForwardCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
            {
                plugIn.Forward();
            }

);
            AddCommandImplementation(SendCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                plugIn.Send();
            }

);
            AddCommandImplementation(SelectContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
            {
                // The number comes from the command parameters, as set by
                // SmsAutoContentSource.GetCommand for a contact cell.
                plugIn.Open(SelectContactCommandDefinition.GetNumber(parameters));
            }

);
            AddCommandImplementation(SendNowCommandDefinition.Instance, (plugIn, context, parameters) =>
            {
                // The number and message both come from the parameters, and the message string is
                // wrapped as TextBase before sending.
                plugIn.Send(SendNowCommandDefinition.GetNumber(parameters), TextBase.FromString(SendNowCommandDefinition.GetMessage(parameters)));
            }
            );
        }
    }

    public class SmsConversationsViewModel : ConversationsViewModelBase
    {
        /// <summary>
        /// Kept so Open can reach the viewer's grid set, the message manager and the content stack.
        /// </summary>
        private SmsPlugIn _plugIn;

        public override bool IsLoading => GridApp.GridPhoneService.IsSmsSyncing;


        protected override string NotSynchronisedText => StringTranslator.T("Connect a phone to see your SMS messages here.", "Grid Viewer");

        /// <summary>
        /// The null-conditional chain passes null managers and a null language to the base when
        /// plugIn or any settings link is null.
        /// </summary>
        public SmsConversationsViewModel(SmsPlugIn plugIn)
            : base(plugIn?.MessageManager, plugIn?.ContactManager, ContactAddressType.Phone, plugIn?.GridViewer?.GridSet?.Settings?.Language)
        {
            _plugIn = plugIn;

            // The add and remove delegates let the subscription be undone on dispose, and each
            // sync change raises IsLoading so bound views read it again.
            AddDisposableEventHandler(h => GridApp.GridPhoneService.SmsSyncingChanged += h,
                h => GridApp.GridPhoneService.SmsSyncingChanged -= h,
                (s, e) =>
                {
                    NotifyOfPropertyChange(nameof(IsLoading));
                });
        }

        public override MessageLiveCellContentViewModelBase Open()
        {
            // With no conversation selected, the list stays as the current content.
            if (CurrentItem == null)
                return this;

            var textProcessor = _plugIn.GridViewer.GridSet?.TextProcessor;
            var language = _plugIn.GridViewer.GridSet?.Settings?.Language;

            // The language and text processor are read once here and shared by every
            // SmsMessageViewModel the factory creates for this conversation.
            return new MessagesViewModel(this, CurrentItem, _plugIn.MessageManager, _plugIn.ContentStack, (m) => new SmsMessageViewModel(m, language, textProcessor));
        }
    }


}
