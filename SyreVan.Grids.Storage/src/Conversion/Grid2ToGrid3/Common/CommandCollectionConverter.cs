/*
 * Converts a list of Grid2 commands into a Grid3 command list, and back again. Ordinary commands
 * go one at a time through CommandConverterHelper, which may turn one command into several. A run
 * of commands between "nudge.start" and "nudge.end" is handled differently: it becomes one
 * auto-repeat command that holds the converted run, repeats int.MaxValue times and waits 100 ms
 * between repeats. Order is kept in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using G2CommandCollection = SyreVan.Grids.Storage.Grid2.Common.CommandCollection;
using G3CommandCollection = SyreVan.Grids.Storage.Grid3.Common.CommandCollection;
using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using System;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
    public static class CommandCollectionConverter
    {
        public static G3CommandCollection Convert(G2CommandCollection g2Commands, CommandConversionContext context)
        {
            var g3Commands = new List<G3Command>();

            // The nudge branch also moves commandIndex forward, so the loop's own increment then
            // steps past "nudge.end". For example, [a, nudge.start, b, c, nudge.end, d] becomes
            // [A, AutoRepeat{B, C}, D].
            for (int commandIndex = 0; commandIndex < g2Commands.Count; commandIndex++)
            {
                var g2Command = g2Commands[commandIndex];

                if (g2Command.Id == "nudge.start")
                {
                    var repeatedCommands = new List<G3Command>();

                    // Find the nudge end.
                    for (commandIndex++; commandIndex < g2Commands.Count; commandIndex++)
                    {
                        g2Command = g2Commands[commandIndex];

                        if (g2Command.Id == "nudge.end")
                        {
                            break;
                        }

                        repeatedCommands.AddRange(CommandConverterHelper.Convert(g2Command, context));
                    }

                    // The auto-repeat command is added even when the bracketed run was empty or
                    // had no end marker.
                    var g3Command = new G3Command(AutoRepeatCommandDefinition.Instance);
                    AutoRepeatCommandDefinition.SetRepeatCount(g3Command.Parameters, int.MaxValue);
                    AutoRepeatCommandDefinition.SetRepeatGap(g3Command.Parameters, TimeSpan.FromMilliseconds(100));
                    AutoRepeatCommandDefinition.SetCommands(g3Command.Parameters, new G3CommandCollection(repeatedCommands));
                    g3Commands.Add(g3Command);
                }
                else
                {
                    g3Commands.AddRange(CommandConverterHelper.Convert(g2Command, context));
                }
            }

            return new G3CommandCollection(g3Commands);
        }

        public static G2CommandCollection ConvertBack(G3CommandCollection g3Commands)
        {
            // Each Grid3 command may turn into zero or more Grid2 commands, and SelectMany joins
            // them into one flat list in their original order.
            return new G2CommandCollection(g3Commands.SelectMany((G3Command c) => { return CommandConverterHelper.ConvertBack(c); }));
        }
    }
}
