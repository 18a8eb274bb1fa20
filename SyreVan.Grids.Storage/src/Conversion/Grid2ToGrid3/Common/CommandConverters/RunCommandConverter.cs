/*
 * Converts a Grid 2 "run" command into the Grid 3 run command. The id pair comes from
 * SingleCommandConverter. ConvertParameters splits the P1 command line into a file name and an
 * argument string with ConvertFileName, and turns P2 into the allow-switch-to flag.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class RunCommandConverter : SingleCommandConverter
    {
        public RunCommandConverter() : base("run", "ComputerControl.Run")
        {
        }

        protected override void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters,
            CommandConversionContext context, Command g3Command)
        {
            // Without P1, neither the file name nor the arguments are set.
            if (g2CommandParameters.ContainsKey(1))
            {
 
                var fileName = ConvertFileName(g2CommandParameters[1].Value, out var args);
                RunCommandDefinition.SetFileName(g3Command.Parameters, fileName);
          
                RunCommandDefinition.SetArguments(g3Command.Parameters, args);
            }

            // Any non-blank P2 value enables switch-to; a missing or blank P2 disables it.
            RunCommandDefinition.SetAllowSwitchTo(g3Command.Parameters, g2CommandParameters.ContainsKey(2) && !string.IsNullOrWhiteSpace(g2CommandParameters[2].Value));
        }

        /// <summary>
        /// Finds the file at the beginning of the command line
        /// </summary>
        internal static string ConvertFileName(string commandLine, out string args)
        {
            if (!string.IsNullOrWhiteSpace(commandLine))
            {
                commandLine = commandLine.Trim();
                // get what is in quotations
                if (commandLine[0] == '"')
                {
                    // Quoted form: the name is the text inside the first pair of quotes and the
                    // trimmed rest is the arguments, so a quoted path followed by -x gives that
                    // path and "-x". With no closing quote, the end index becomes the length, so
                    // args are empty and all text after the opening quote is the name.
                    int quoteEndIndex = commandLine.IndexOf('"', 1);
                    if (quoteEndIndex == -1)
                    {
                        quoteEndIndex = commandLine.Length;
                    }
                    args = quoteEndIndex >= commandLine.Length ? string.Empty : commandLine.Substring(quoteEndIndex + 1).Trim();
                    return commandLine.Substring(1, quoteEndIndex - 1);
                }
                // get what is before a known extension type
                else
                {
                    // Unquoted form: the first dot-word followed by whitespace or a quote ends the
                    // name. For notepad.exe file.txt, ".exe " matches at index 7 with length 5, so
                    // the split point is 11, giving notepad.exe and args file.txt. An extension at
                    // the very end of the line, as in notepad.exe alone, does not match and falls
                    // through.
                    var match = Regex.Match(commandLine, "\\.[\\w]+[\\s\"]");
                    if (match.Success) {
                        args = commandLine.Substring(match.Index + match.Length - 1).TrimStart();
                        return commandLine.Substring(0, match.Index + match.Length - 1).TrimEnd();
                    }
                }
            }
            // Null or blank input, and unquoted input with no match, is returned as it stands with
            // empty args.
            args = string.Empty;
            return commandLine;
        }
    }
}
