/*
 * Maps Grid 2 "new" commands, whether the generic action.new or an app-specific one such as
 * email.new, onto a Grid 3 New command. The choice depends on the workspace of the cell being
 * converted, not on the Grid 2 id. Converting back to Grid 2 yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionNewCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.new";
            yield return "contacts.new";
            yield return "email.new";
            yield return "sms.new";
            yield return "symbolchat.new";
            yield return "text.new";
        }
    }

    /// <summary>
    /// Lists every Grid 3 id that OnConvert can emit; each one matches one workspace case below.
    /// </summary>
    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "Contacts.New";
            yield return "Email.New";
            yield return "TextEditor.New";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // The Grid 2 id is ignored here, so a contacts.new in an Email workspace still becomes
        // Email.New. Any workspace other than the three listed yields an empty sequence, and the
        // command is dropped.
        switch (context.CellContext.Workspace)
        {
            case Workspace.Contacts:
                yield return Command.FromCommandID("Contacts.New");
                break;

            case Workspace.Email:
                yield return Command.FromCommandID("Email.New");
                break;

            case Workspace.WordProcessor:
                yield return Command.FromCommandID("TextEditor.New");
                break;
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
