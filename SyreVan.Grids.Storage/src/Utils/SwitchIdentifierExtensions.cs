/*
 * Defines two pseudo-switches with negative numbers, dwell accept and an extra scan item,
 * alongside real switches, and turns any identifier into a user-facing label.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.Utils
{
    public static class SwitchIdentifierExtensions
    {
        private const int ExtraItemInScanId = -1;
        private const int AcceptOnTimeoutId = -2;

        public static SwitchIdentifier ExtraItemInScan { get; } = new SwitchIdentifier(ExtraItemInScanId);

        public static SwitchIdentifier AcceptOnTimeout { get; } = new SwitchIdentifier(AcceptOnTimeoutId);

        public static bool IsAcceptOnTimeout(this SwitchIdentifier switchIdentifier)
        {
            // Matches by Number rather than by instance, so any identifier numbered -2 counts;
            // null gives false because null never equals -2.
            return switchIdentifier?.Number == AcceptOnTimeoutId;
        }

        public static bool IsExtraItemInScan(this SwitchIdentifier switchIdentifier)
        {
            return switchIdentifier?.Number == ExtraItemInScanId;
        }

        public static string GetDescription(this SwitchIdentifier switchIdentifier)
        {
            if (switchIdentifier == null)
            {
                return string.Empty;
            }

            // For example, number 3 gives "Switch 3", or "Hold switch 3" when LongHold is set,
            // with each format text first passed through T; a null identifier gives an empty
            // string.
            switch (switchIdentifier.Number)
            {
                case AcceptOnTimeoutId:
                    return T("Dwell", "Switch Settings");

                case ExtraItemInScanId:
                    return T("Extra item in scan", "Switch Settings");

                default:
                    return switchIdentifier.LongHold
                        ? string.Format(T("Hold switch {0}", "Switch Settings"), switchIdentifier.Number)
                        : string.Format(T("Switch {0}", "Switch Settings"), switchIdentifier.Number);
            }
        }
    }
}
