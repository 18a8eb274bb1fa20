/*
 * Defines the single toggle command that rests touch access alone, under the touch access
 * category. The rest base class provides the on/off option labels, the Windows-only browser
 * visibility and the rule against closing itself.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class RestTouchCommandDefinition : RestCommandDefinition
    {
        private static RestTouchCommandDefinition _instance;

        /// <summary>
        /// Creates the instance when first read and hands back the same one after that; the private
        /// constructor keeps this the only entry point.
        /// </summary>
        public static RestTouchCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RestTouchCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.RestTouch"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessTouch; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Rest touch", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Disable touch access for all cells but this one.", "Settings"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour while resting touch.", "Settings"); }
        }

        /// <summary>
        /// Touch is the only device type listed; a new array is made on every read.
        /// </summary>
        public override AccessDeviceType[] AccessDeviceTypes
        {
            get
            {
                return new [] { AccessDeviceType.Touch };
            }
        }

        /// <summary>
        /// Yields the touch rest symbol whatever the language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest_touch.wmf";
        }

        private RestTouchCommandDefinition()
        {
        }
    }
}
