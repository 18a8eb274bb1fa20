/*
 * Converts the Grid2 mouse dwell shorter and longer commands into Grid3 settings commands. Each
 * source command produces two results: one for pointer dwell and one for touch dwell. Reverse
 * conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class DwellCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "mousedwell.shorter";
                yield return "mousedwell.longer";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Settings.PointerDwellShorter";
                yield return "Settings.PointerDwellLonger";
                yield return "Settings.TouchDwellShorter";
                yield return "Settings.TouchDwellLonger";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            // One G2 command fans out into a pair, so callers must handle more than one result.
            // The pointer command is always yielded before the touch command.
            switch (g2Command.Id)
            {
                case "mousedwell.longer":
                    yield return Command.FromCommandID("Settings.PointerDwellLonger");
                    yield return Command.FromCommandID("Settings.TouchDwellLonger");
                    break;
                
                case "mousedwell.shorter":
                    yield return Command.FromCommandID("Settings.PointerDwellShorter");
                    yield return Command.FromCommandID("Settings.TouchDwellShorter");
                    break;
                    
                default:
                    // Because this is an iterator, the exception surfaces only when the result is
                    // enumerated. Convert already filters ids through G2CommandIds, so reaching
                    // this case needs an id in that list with no case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
