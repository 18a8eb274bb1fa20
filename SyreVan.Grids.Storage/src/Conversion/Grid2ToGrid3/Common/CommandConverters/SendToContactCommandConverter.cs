/*
 * Converts the Grid 2 "contact.sendto" command into a Grid 3 contact command whose kind depends on
 * the workspace of the cell being converted, as given by the conversion context. In an SMS
 * workspace it yields an Sms.SelectContact command carrying the phone number from P2. In an Email
 * workspace it yields an Email.SetRecipient command carrying the name from P1 and the address from
 * P3. No command is converted back.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Email;
using SyreVan.Grids.Storage.PlugIns.Sms;

using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using EmailSetRecipientCommandDefinition = SyreVan.Grids.Storage.PlugIns.Email.SetRecipientCommandDefinition;
using SmsSelectContactCommandDefinition = SyreVan.Grids.Storage.PlugIns.Sms.SelectContactCommandDefinition;
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class SendToContactCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                /*
                 * P1: Name of contact to send e-mail to. 
                 * P2: Contact's phone number.
                 * P3: Contact's e-mail address.
                 */
                yield return "contact.sendto";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Email.SetRecipient";
                yield return "Sms.SelectContact";
            }
        }

        protected override IEnumerable<G3Command> OnConvert(G2Command g2Command, CommandConversionContext context)
        {
            // P1 sent to contact by email workspace
            // workspace is Email
            // P#3 email address
            //or
            // workspace is SMS
            // P#2 phone number

            var workspace = context.CellContext.Workspace;
            // Any workspace other than Sms or Email matches no case, so the sequence is empty and
            // the command is dropped without an error.
            switch (workspace)
            {
                case Workspace.Sms:
                    {
                        var smsCommand = G3Command.FromCommandID("Sms.SelectContact");
                        // Only P2 is used here; the name in P1 and the address in P3 are ignored,
                        // and a missing P2 leaves the number unset.
                        if (g2Command.Parameters.ContainsKey(2))
                        {
                            SmsSelectContactCommandDefinition.SetNumber(smsCommand.Parameters, g2Command.Parameters[2].Value);
                        }
                        yield return smsCommand;
                        break;
                    }
                case Workspace.Email:
                    {
                        var emailCommand = G3Command.FromCommandID("Email.SetRecipient");
                        // P1 and P3 are read independently, so a command with only a name or only
                        // an address still yields a recipient command with the other value unset;
                        // P2 is ignored.
                        if (g2Command.Parameters.ContainsKey(1))
                        {
                            EmailSetRecipientCommandDefinition.SetName(emailCommand.Parameters, g2Command.Parameters[1].Value);
                        }
                        if (g2Command.Parameters.ContainsKey(3))
                        {
                            EmailSetRecipientCommandDefinition.SetAddress(emailCommand.Parameters, g2Command.Parameters[3].Value);
                        }
                        yield return emailCommand;
                        break;
                    }
            }
        }

        protected override IEnumerable<G2Command> OnConvertBack(G3Command g3Command)
        {
            yield break;
        }
    }
}
