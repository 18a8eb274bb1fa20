/*
 * Base class for converting commands between Grid2 and Grid3. Each subclass lists the ids it
 * handles in each direction. The public Convert and ConvertBack check the incoming id against
 * those lists, then hand the command to the subclass's OnConvert or OnConvertBack.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public abstract class CommandConverter
    {
        public abstract IEnumerable<string> G2CommandIds { get; }
        public abstract IEnumerable<string> G3CommandIds { get; }

        /// <summary>
        /// The id check runs as soon as this method is called. This holds even when the subclass's
        /// OnConvert is a lazy iterator whose own work waits until enumeration.
        /// </summary>
        public IEnumerable<Command> Convert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            if (!G2CommandIds.Contains(g2Command.Id))
            {
                throw new ArgumentException("This command converter cannot convert this command.");
            }
            return OnConvert(g2Command, context);
        }

        public IEnumerable<Grid2.Common.Command> ConvertBack(Command g3Command)
        {
            if (!G3CommandIds.Contains(g3Command.Id))
            {
                throw new ArgumentException("This command converter cannot convert this command.");
            }
            return OnConvertBack(g3Command);
        }

        protected abstract IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context);
        protected abstract IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command);
    }
}
