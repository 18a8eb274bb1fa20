/*
 * Converts the Grid2 bookmark set and clear commands into one Grid3 "Jump.SetBookmark" command.
 * The two source ids differ only in the toggle action written into that command. Reverse
 * conversion produces nothing.
 */
using JetBrains.Annotations;

using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;

using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class BookmarkCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "bookmark.set";
                yield return "bookmark.clear";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Jump.SetBookmark";
            }
        }

        /// <summary>
        /// This runs as an iterator, so nothing below executes until the caller enumerates the
        /// result. That includes the exception in the default case.
        /// </summary>
        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            var command = Command.FromCommandID("Jump.SetBookmark");
            // Both source ids share this setting; only the toggle action chosen below differs
            // between them.
            IndicatorCommandDefinition.SetIndicatorEnabled(command.Parameters, false);
        
            switch (g2Command.Id)
            {
                case "bookmark.set":
                    ToggleCommandDefinition.SetToggleActionType(command.Parameters, ToggleAction.On);
                    break;
                case "bookmark.clear":
                    ToggleCommandDefinition.SetToggleActionType(command.Parameters, ToggleAction.Off);
                    break;
                default:
                    // Convert already rejects ids outside G2CommandIds. This case is reached only
                    // if that list gains an id that has no matching case here.
                    throw new ArgumentOutOfRangeException(nameof(g2Command), "Invalid CommandID: " + g2Command.Id);
            }

            yield return command;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
