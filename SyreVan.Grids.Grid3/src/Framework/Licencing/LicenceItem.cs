/*
 * Describes one licensable product and turns its current licence state into a short translated
 * status text. The licence is never stored; it is fetched through a delegate on every read.
 */
using System;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Licencing
{
    public class LicenceItem
    {
        private readonly Func<Licence> _getLicence;

        public string ProductKey { get; }
        public string Caption { get; }
        public LicenceType LicenceType { get; }
        public string Details { get; }

        public string LicenceText => GetLicenceText(Licence, true);

        /// <summary>
        /// Invokes the delegate on each access, so two reads can return different licences if the
        /// source changes in between.
        /// </summary>
        public Licence Licence => _getLicence();

        public LicenceItem(string productKey, string caption, string details, LicenceType licenceType, Func<Licence> getLicence)
        {
            ProductKey = productKey;
            Caption = caption;
            Details = details;
            LicenceType = licenceType;
            _getLicence = getLicence;
        }

        /// <summary>
        /// A null licence falls back to the enum's default value instead of throwing. The verbose
        /// flag only matters for a Licensed licence, where an Education source gets its own
        /// wording; LicenceText always passes true.
        /// </summary>
        internal static string GetLicenceText(Licence licence, bool verbose)
        {
            switch (licence?.LicenceState ?? default(LicenceStates))
            {
                case LicenceStates.Unlicensed:
                    return "Not licenced".T("Licences");

                case LicenceStates.DemoAvailable:
                    return "Demo available".T("Licences");

                case LicenceStates.RunningDemo:
                    // The day count is handed to GetPlural so the text can use the right form for
                    // the number of days.
                    return "Demo with {0} days remaining".T("Licences").GetPlural(licence.DemoDaysRemaining);

                case LicenceStates.Licensed:
                    return (verbose && licence.LicenceSource == LicenceSource.Education) ? "Education licence".T("Licences") : "Licenced".T("Licences");

                case LicenceStates.NoLicenceRequired:
                    return "No licence required".T("Licences");

                // Any state value not listed above reports an error text.
                default:
                    return "Error checking licence".T("Licences");
            }
        }
    }
}
