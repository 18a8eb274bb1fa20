/*
 * Registers the email plug-in's commands. Each command definition is mapped to a lambda on the
 * plug-in, set to run either on the calling thread or on the UI thread. Navigation and item
 * commands act on the current content of the plug-in's content stack. Composing commands set
 * reply, forward, recipient and attachment state on the plug-in or its core before Send. A static
 * helper builds message recipients from the name and address parameters for the set-recipient and
 * send-now commands.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;

using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.PlugIns.Email;

internal class EmailCommandHandler : SymbolWorkspaceCommandHandler<EmailPlugInDefinition, EmailPlugIn, SymbolWorkspaceCore>
{
    public EmailCommandHandler(EmailPlugInDefinition plugInDefinition) : base(plugInDefinition)
    {
        AddCommandImplementation(ToggleContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.ToggleRecipient(ToggleContactCommandDefinition.GetContactAddress(parameters)));

        AddCommandImplementation(DeleteCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ContentStack.CurrentContent.DeleteItem());
        AddCommandImplementation(SpeakCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.ContentStack.CurrentContent.Speak(context));
        AddCommandImplementation(PreviousCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ContentStack.CurrentContent.Previous());
        AddCommandImplementation(NextCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ContentStack.CurrentContent.Next());
        AddCommandImplementation(OpenCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
        {
            var stack = plugIn.ContentStack;
            // The view model returned by the current content's Open becomes the stack's current
            // content.
            stack.CurrentContent = stack.CurrentContent.Open();
        });
        AddCommandImplementation(BackCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) =>
        {
            // Back does nothing when the stack cannot pop, so an empty pop is never attempted.
            if (plugIn.ContentStack.CanPop)
                plugIn.ContentStack.Pop();
        });
        AddCommandImplementation(SaveAttachmentCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) =>
        {
            plugIn.ContentStack.CurrentContent.SaveAttachment();
        });

        AddCommandImplementation(NewEmailCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
        {
            // Starting a new email clears the forward target, the reply target and the attachment,
            // then clears the controller for this context, so nothing from the previous draft
            // carries over.
            plugIn.ForwardTo = null;
            plugIn.ReplyToMessage(null, EmailReplyType.None);
            plugIn.Core.Attachment = null;
            GetController(context).Clear();
        });
        // Reply and forward both use the message selected in the current content; reply also reads
        // its reply type from the command parameters.
        AddCommandImplementation(ReplyCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.ReplyToMessage(plugIn.ContentStack.CurrentContent.GetSelectedMessage(), ReplyCommandDefinition.GetReplyType(parameters)));
        AddCommandImplementation(ForwardCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.ForwardTo = plugIn.ContentStack.CurrentContent.GetSelectedMessage());
        AddCommandImplementation(SendCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.Send());
        // The Photos plug-in, found through the grid viewer's plug-in manager, creates the
        // attachment, which replaces whatever the core's single Attachment held before.
        AddCommandImplementation(AttachPhotoCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.Core.Attachment = context.GridViewer.PlugInManager.GetPlugIn<PhotosPlugIn>().CreateAttachment());
        AddCommandImplementation(ClearAttachmentsCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.Core.Attachment = null);
        // Contact editing is handed to the Contacts plug-in with the current content's address,
        // the email address type and this plug-in's definition ID.
        AddCommandImplementation(EditContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) => context.GridViewer.PlugInManager.GetPlugIn<ContactsPlugIn>().EditContact(plugIn.ContentStack.CurrentContent.GetContactAddress(), ContactAddressType.EmailAddress, plugIn.Definition.ID));
        
        AddCommandImplementation(SetRecipientCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.SetRecipient(CreateMessageRecipient(SetRecipientCommandDefinition.GetName(parameters), SetRecipientCommandDefinition.GetAddress(parameters))));
        // Clearing the recipient reuses ReplyToMessage with no message and no reply type, the same
        // call that New email makes.
        AddCommandImplementation(ClearRecipientCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.ReplyToMessage(null, EmailReplyType.None));
        // Send-now sends the message text from the parameters to a one-element recipient array
        // built from the parameter name and address.
        AddCommandImplementation(SendNowCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => plugIn.Send(
            new[] { CreateMessageRecipient(SendNowCommandDefinition.GetName(parameters), SendNowCommandDefinition.GetAddress(parameters)) },
            SendNowCommandDefinition.GetMessage(parameters)));
    }

    /// <summary>
    /// The address goes to the constructor and the name is set afterwards, so a null name still
    /// yields a recipient that has an address.
    /// </summary>
    private static MessageRecipient CreateMessageRecipient(string name, string address)
    {
        return new MessageRecipient(address)
        {
            Name = name
        };
    }
}
