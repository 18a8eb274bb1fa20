/*
 * Converts Grid 2 jump.to commands into Grid 3 jump-to-grid commands, carrying the target grid
 * name across. When a grid jumps to itself and contains both a word list cell and a type.wordlist
 * command, the jump becomes a revert-to-word-list command instead; other self-jumps are dropped.
 * Reverse conversion rebuilds a jump.to with the grid name as parameter 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

internal class JumpToGridCommandConverter : CommandConverter
{
    public override IEnumerable<string> G2CommandIds
    {
        get
        {
            yield return "jump.to";
        }
    }
    public override IEnumerable<string> G3CommandIds
    {
        get
        {
            yield return "Jump.To";
            yield return "Prediction.RevertToGridWordList";
        }
    }

    protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
    {
        // Parameter 1 holds the target grid name. With no parameters the name stays null, and that
        // null name is passed on to the Grid 3 command.
        string targetGridName = (g2Command.Parameters.Count >= 1 ? g2Command.Parameters[1].Value : null);

        // special case: Navi8 uses jump.to rather than type.wordlist to revert to the main word list grid
        if (!string.IsNullOrWhiteSpace(targetGridName))
        {
            // find the actual grid name (the G2 jump to parameter may differ in case from the grid name)
            targetGridName = context.CellContext.GridContext.G2User.GridNames.FirstOrDefault(g => g.Equals(targetGridName, StringComparison.CurrentCultureIgnoreCase)) ?? targetGridName;

            // After case correction, a jump whose target equals the grid being converted counts as
            // a self-jump. This comparison is ordinal and case sensitive.
            if (targetGridName.Equals(context.CellContext.GridName))
            {
                Grid2.Grids.Grid grid2Grid = context.CellContext.GridContext.G2User.Grids[context.CellContext.GridName].GridDocument.Grid;

                // find word list cell(s)
                if (grid2Grid.Cells.Any(c => c.AutoContentType == CellAutoContent.WordList))
                {
                    // find "Word List" type command to jump to word list grid
                    const string G2_JUMP_TO_WORD_LIST_COMMAND_ID = "type.wordlist";
                    // Every command in every cell is searched, so a type.wordlist anywhere in the
                    // grid qualifies. If either check fails, the self-jump yields nothing.
                    if (grid2Grid.Cells.SelectMany(c => c.Commands).Any(c => c.Id == G2_JUMP_TO_WORD_LIST_COMMAND_ID))
                    {
                        yield return new Command(
                            RevertToGridWordListCommandDefinition.Instance);
                    }
                }

                yield break;
            }
        }

        // Reached for blank names and for targets other than the current grid.
        Command command =
            new Command(JumpToGridCommandDefinition.Instance);

        JumpToGridCommandDefinition.SetGridName(command.Parameters, targetGridName);

        yield return command;
    }

    protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
    {
        // Only the jump-to-grid definition converts back; Prediction.RevertToGridWordList and
        // anything else yield an empty sequence.
        if (g3Command.CommandDefinition == JumpToGridCommandDefinition.Instance)
        {
            string gridName = JumpToGridCommandDefinition.GetGridName(g3Command.Parameters);

            var gridGearCommand = new Grid2.Common.Command();
            gridGearCommand.Id = "jump.to";
            gridGearCommand.Parameters[1] = new Grid2.Common.CommandParameter(gridName);

            yield return gridGearCommand;
        }
    }
}
