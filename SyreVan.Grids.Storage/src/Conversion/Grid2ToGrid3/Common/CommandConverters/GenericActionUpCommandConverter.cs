/*
 * Converts the Grid 2 up commands from every app family into a Grid 3 command chosen by the cell's
 * workspace. In the Sms, Email and WordProcessor workspaces it becomes a previous-item command,
 * and in the Internet workspace it becomes scroll up. The Grid 2 id does not affect the choice,
 * and reverse conversion yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionUpCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.up";
            yield return "browser.up";
            yield return "chat.up";
            yield return "contacts.up";
            yield return "email.up";
            yield return "media.up";
            yield return "skype.up";
            yield return "sms.up";
            yield return "symbolchat.up";
            yield return "text.up";
        }
    }

    /// <summary>
    /// Holds the four ids that OnConvert can produce, one for each handled workspace.
    /// </summary>
    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "WebBrowser.ScrollUp";
            yield return "Email.Previous";
            yield return "Sms.Previous";
            yield return "TextEditor.Previous";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // For example, chat.up in a WordProcessor workspace becomes TextEditor.Previous. A
        // browser.up outside the Internet workspace yields nothing, as does any workspace without
        // a case.
        switch (context.CellContext.Workspace)
        {
            case Workspace.Sms:
                yield return Command.FromCommandID("Sms.Previous");
                break;

            case Workspace.Internet:
                yield return Command.FromCommandID("WebBrowser.ScrollUp");
                break;

            case Workspace.Email:
                yield return Command.FromCommandID("Email.Previous");
                break;

            case Workspace.WordProcessor:
                yield return Command.FromCommandID("TextEditor.Previous");
                break;
        }
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
