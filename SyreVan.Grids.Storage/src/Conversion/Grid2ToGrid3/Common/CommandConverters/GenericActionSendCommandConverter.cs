/*
 * Converts Grid 2 send commands for actions, email, Skype and SMS into Grid 3 Sms.Send or
 * Email.Send. The result is picked by the workspace of the cell rather than by the Grid 2 id, and
 * reverse conversion yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionSendCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.send";
            yield return "email.send";
            yield return "skype.send";
            yield return "sms.send";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "Email.Send";
            yield return "Sms.Send";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // A skype.send in the Email workspace becomes Email.Send. In any workspace other than Sms
        // or Email, such as Contacts, the iterator finishes with no command.
        switch (context.CellContext.Workspace)
        {
            case Workspace.Sms:
                yield return Command.FromCommandID("Sms.Send");
                break;

            case Workspace.Email:
                yield return Command.FromCommandID("Email.Send");
                break;
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
