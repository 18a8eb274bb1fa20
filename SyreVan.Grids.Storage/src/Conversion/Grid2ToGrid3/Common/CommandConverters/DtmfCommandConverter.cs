/*
 * Converts the Grid2 "sms.dtmf" command into the matching Grid3 phone dial command. Parameter 1 of
 * the source command holds a key index as text. Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class DtmfCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "sms.dtmf";
            }
        }

        /// <summary>
        /// The order of these ids matters: OnConvert numbers them from zero, so each id's position
        /// is the index that selects it.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Phone.DialZero";
                yield return "Phone.DialOne";
                yield return "Phone.DialTwo";
                yield return "Phone.DialThree";
                yield return "Phone.DialFour";
                yield return "Phone.DialFive";
                yield return "Phone.DialSix";
                yield return "Phone.DialSeven";
                yield return "Phone.DialEight";
                yield return "Phone.DialNine";
                yield return "Phone.DialAsterisk";
                yield return "Phone.DialHash";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            var dict = new Dictionary<string, string>();

            // Keys are built from the running count, giving "0" to "11". "0" maps to
            // "Phone.DialZero", "9" to "Phone.DialNine", "10" to "Phone.DialAsterisk" and "11" to
            // "Phone.DialHash". The table is rebuilt on every call.
            foreach (var commandId in G3CommandIds)
            {
                dict.Add(dict.Count.ToString(), commandId);
            }

            // A value that is not one of those keys, such as "12", yields no command at all.
            if (dict.TryGetValue(g2Command.Parameters[1].Value, out var v))
            {
                yield return Command.FromCommandID(v);
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
