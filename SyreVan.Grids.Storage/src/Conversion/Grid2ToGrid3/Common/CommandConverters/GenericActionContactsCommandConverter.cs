/*
 * Accepts the Grid2 "action.contacts" and "email.contacts" commands, but Convert returns an empty
 * sequence for both. Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class GenericActionContactsCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "action.contacts";
                yield return "email.contacts";
            }
        }

        /// <summary>
        /// With no G3 ids listed, the base ConvertBack throws ArgumentException for every Grid3
        /// command.
        /// </summary>
        public override IEnumerable<string> G3CommandIds { get; } = new string[] { };

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            yield break;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
