/*
 * Binds each contacts command to an action on the contacts plug-in by registering handlers in the
 * constructor, each with the thread it runs on. Most handlers run on the UI thread, while
 * attaching and clearing a photo run on the calling thread. Handlers either change the plug-in's
 * Core (editing field, image), switch the contact under edit, or pass the current contact's phone
 * number or email address to the Phone, Sms, Email and EnvironmentControl plug-ins fetched from
 * the grid viewer's plug-in manager. The two static tables turn a phone number into dial actions
 * and symbols for the environment-control action queue.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Commands;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Contacts;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Storage.PlugIns.Email;
using SyreVan.Grids.Storage.PlugIns;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  using AttachPhotoCommandDefinition = SyreVan.Grids.Storage.PlugIns.Contacts.AttachPhotoCommandDefinition;
  using DeleteCommandDefinition = SyreVan.Grids.Storage.PlugIns.Contacts.DeleteCommandDefinition;
  public class ContactsCommandHandler : SymbolWorkspaceCommandHandler<ContactsPlugInDefinition, ContactsPlugIn, ContactsWorkspaceCore>
  {
    public ContactsCommandHandler(ContactsPlugInDefinition plugInDefinition)
      : base(plugInDefinition)
    {
      // Passing null makes EditContact create a fresh GUID id, so this always starts a blank new
      // contact.
      AddCommandImplementation(NewContactCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.EditContact(null); }
      );

      AddCommandImplementation(DeleteCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.DeleteContact(); }
      );

      // EditingField chooses which contact field typed text goes to, and the plug-in's automatic
      // capitalisation follows it: word capitalisation for Name, none for Phone and Email.
      AddCommandImplementation(EditNameCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.Core.EditingField = ContactField.Name; }
      );

      AddCommandImplementation(EditPhoneCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.Core.EditingField = ContactField.Phone; }
      );

      AddCommandImplementation(EditEmailCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.Core.EditingField = ContactField.Email; }
      );

      // The auto-content cell carries the id of the contact it shows in its parameters, so
      // pressing it opens that contact for editing.
      AddCommandImplementation(ContactAutoContentCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) => { plugIn.EditContact(ContactAutoContentCommandDefinition.GetContactId(parameters)); }
      );

      AddCommandImplementation(SelectPhotoCommandDefinition.Instance, InvokeOn.UIThread,
        (plugIn, context, parameters) =>
        {
          // The picture is rebuilt from the symbol reference and embedded file data stored in the
          // command parameters, then resolved to an image before being set on the contact.
          var picture = SyreVan.Grids.Grid3.Framework.Storage.GridImageResolver.ResolveImage(new SyreVan.Grids.Storage.Grid3.Grids.GridImage
          {
            SymbolReference = SelectPhotoCommandDefinition.GetPictureReference(parameters),
            File = OpenEmbeddedFileCommandDefinitionBase.GetFileData(parameters)
          });

          plugIn.Core.SetImage(picture);
        }
      );

      AddCommandImplementation(AttachPhotoCommandDefinition.Instance, InvokeOn.CallingThread,
        (plugIn, context, parameters) =>
        {
          var attachedPhoto = context.GridViewer.PlugInManager.GetPlugIn<PhotosPlugIn>().CreateAttachment();
          // When the photos plug-in yields no attachment, the contact's image is cleared rather
          // than left unchanged.
          plugIn.Core.SetImage(attachedPhoto == null ? null : new DataSymbol(attachedPhoto.Data, attachedPhoto.FileName));
        }
      );

      AddCommandImplementation(ClearPhotoCommandDefinition.Instance, InvokeOn.CallingThread,
        (plugIn, context, parameters) => plugIn.Core.SetImage(null)
      );

      #region Phone

      AddCommandImplementation(PhoneCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) =>
      {
        context.GridViewer.PlugInManager.GetPlugIn<PhonePlugIn>().SetNumber(plugIn.Core.Contact.Phone, false);
      });

      AddCommandImplementation(SmsCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) =>
      {
        context.GridViewer.PlugInManager.GetPlugIn<SmsPlugIn>().Open(plugIn.Core.Contact.Phone);
      });

      #endregion

      #region Email

      AddCommandImplementation(EmailCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) =>
      {
        var email = context.GridViewer.PlugInManager.GetPlugIn<EmailPlugIn>();
        // A new blank message is started first, so the recipient is added to that message and not
        // to one already in progress.
        email.ReplyToMessage(null, EmailReplyType.NewMessage);
        var address = plugIn.Core.Contact.Email;
        // A blank or missing address still leaves the new message open, just with no recipient.
        if (!string.IsNullOrWhiteSpace(address))
        {
          email.ToggleRecipient(address);
        }
      });

      #endregion

      AddCommandImplementation(CopyContactToEnvironmentControlActionQueueCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) =>
      {
        var phoneNumber = plugIn.Core.Contact.Phone;
        // A null or blank phone number leaves the existing queue untouched; it is not cleared.
        if (!string.IsNullOrWhiteSpace(phoneNumber))
        {
          var queue = context.GridViewer.PlugInManager.GetPlugIn<EnvironmentControlPlugIn>();
          queue.Actions.Clear();
          // Characters with no entry in Actions are skipped, so spaces, '+', '-' and brackets drop
          // out: "+44 (0)12" queues 4, 4, 0, 1, 2, five items.
          foreach (var c in phoneNumber.Cast<char>())
          {
            if (Actions.ContainsKey(c))
            {
              // Symbols is indexed with the same key, so every key in Actions must also be in
              // Symbols or this throws KeyNotFoundException.
              queue.Actions.Add(new AccessoryActionQueueItemViewModel(TelephoneAccessoryCommandDefinition.Instance.AccessoryType, Actions[c], EnumTranslator.GetTranslation(Actions[c]), Symbols[c]));
            }
          }
        }
      });
    }

    /// <summary>
    /// Maps the twelve dial-pad characters to accessory actions; its keys decide which characters
    /// of a phone number reach the queue.
    /// </summary>
    private static readonly Dictionary<char, AccessoryAction> Actions =
      new Dictionary<char, AccessoryAction>
      {
        {'0', AccessoryAction.Digit0},
        {'1', AccessoryAction.Digit1},
        {'2', AccessoryAction.Digit2},
        {'3', AccessoryAction.Digit3},
        {'4', AccessoryAction.Digit4},
        {'5', AccessoryAction.Digit5},
        {'6', AccessoryAction.Digit6},
        {'7', AccessoryAction.Digit7},
        {'8', AccessoryAction.Digit8},
        {'9', AccessoryAction.Digit9},
        {'*', AccessoryAction.DigitStar},
        {'#', AccessoryAction.DigitHash},

      };

    /// <summary>
    /// Holds one library symbol per dial-pad character and must keep exactly the same keys as
    /// Actions.
    /// </summary>
    private static readonly Dictionary<char, ISymbol> Symbols =
      new Dictionary<char, ISymbol>
      {
        {'0', new LibrarySymbol("[GRID3X]0.wmf")},
        {'1', new LibrarySymbol("[GRID3X]1.wmf")},
        {'2', new LibrarySymbol("[GRID3X]2.wmf")},
        {'3', new LibrarySymbol("[GRID3X]3.wmf")},
        {'4', new LibrarySymbol("[GRID3X]4.wmf")},
        {'5', new LibrarySymbol("[GRID3X]5.wmf")},
        {'6', new LibrarySymbol("[GRID3X]6.wmf")},
        {'7', new LibrarySymbol("[GRID3X]7.wmf")},
        {'8', new LibrarySymbol("[GRID3X]8.wmf")},
        {'9', new LibrarySymbol("[GRID3X]9.wmf")},
        {'*', new LibrarySymbol("[GRID3X]star-1.wmf")},
        {'#', new LibrarySymbol("[GRID3X]hash.wmf")},

      };
  }
}
