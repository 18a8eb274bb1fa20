/*
 * Turns the Grid 2 open commands for chat, contacts, email, Skype, SMS, symbol chat and text into
 * Grid 3 open commands, choosing the result from the cell's workspace. Only the Sms and Email
 * workspaces produce a command, and converting back yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Translation;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionOpenCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.open";
            yield return "chat.open";
            yield return "contacts.open";
            yield return "email.open";
            yield return "skype.open";
            yield return "sms.open";
            yield return "symbolchat.open";
            yield return "text.open";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "Email.Open";
            yield return "Sms.Open";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // The result rests on the workspace alone, so text.open placed in an Sms workspace becomes
        // Sms.Open. Any open id in, say, a Contacts workspace yields an empty sequence.
        switch (context.CellContext.Workspace)
        {
            case Workspace.Sms:
                yield return Command.FromCommandID("Sms.Open");
                break;

            case Workspace.Email:
                yield return Command.FromCommandID("Email.Open");
                break;
        }
    }

    /// <summary>
    /// Grid 3 open commands are not turned back into Grid 2 ones; callers receive an empty
    /// sequence.
    /// </summary>
    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
