/*
 * Claims the Grid 2 save commands so they are recognised during conversion, yet maps them to
 * nothing. OnConvert and OnConvertBack both yield empty sequences, and no Grid 3 ids are reported.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

public class GenericActionSaveCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "action.save";
            yield return "chat.save";
            yield return "contacts.save";
            yield return "symbolchat.save";
            yield return "text.save";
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
    /// Every listed save id, in any workspace, is converted to zero Grid 3 commands, and the
    /// workspace is never read.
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
