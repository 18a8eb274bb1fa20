/*
 * Registers the Grid 2 show-list commands with the converter set while mapping each of them to no
 * Grid 3 command. Both directions yield empty sequences, and G3CommandIds is empty.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionShowListCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.showlist";
            yield return "contacts.showlist";
            yield return "email.showlist";
            yield return "skype.showlist";
            yield return "sms.showlist";
            yield return "symbolchat.showlist";
            yield return "text.showlist";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield break;
        }
    }

    /// <summary>
    /// The workspace is not consulted here, so a show-list command is dropped from every cell.
    /// </summary>
    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        yield break;
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        yield break;
    }
}
