/*
 * Replaces the Grid 2 keyboard-hide command with a Grid 3 jump to a generated computer control
 * grid. ConvertId always yields Jump.To. ConvertParameters then hands the resulting command to the
 * grid context, so a feature grid is created with that command as its jump-to command.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

internal class HideGridCommandConverter : SimpleCommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "osk.hide";
        }
    }

    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield break;
        }
    }

    protected override string ConvertId(string g2CommandId)
    {
        return "Jump.To";
    }

    protected override string ConvertIdBack(string g3CommandId)
    {
        throw new NotSupportedException();
    }

    protected override void ConvertParameters(
        IReadOnlyDictionary<int, Grid2.Common.CommandParameter> g2CommandParameters,
        CommandConversionContext context,
        Grid3.Common.Command g3Command)
    {
        // The grid is named by the translated "Hide" string in the "Computer Control" context and
        // flagged as computer control. Its generated cell shows the jump_back symbol, runs the
        // jump-back command, and takes its style from that command's category.
        context.CellContext.GridContext.CreateFeatureGrid(
            jumpToGridCommand: g3Command,
            gridName: StringTranslator.T("Hide", "Computer Control"),
            computerControl: true,
            createCellContent: () => new CellContentModel
            {
                CaptionAndImage =
                {
                    Image = new GridImage
                    {
                        SymbolReference = "[GRID3X]jump_back.wmf"
                    }
                },
                Commands =
                {
                    new Grid3.Common.Command(JumpBackCommandDefinition.Instance)
                },
                Style = new StyleCellContent
                {
                    BasedOnStyle = Grid3.Styles.GridSetStyleCollection.GetCategoryStyleKey(JumpBackCommandDefinition.Instance.Category)
                }
            });
    }
}
