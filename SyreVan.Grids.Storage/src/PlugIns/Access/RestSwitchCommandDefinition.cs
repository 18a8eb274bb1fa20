/*
 * Defines the single toggle command that rests switch access alone, under the switches access
 * category. Everything shared by the rest commands, such as the on/off labels and the Windows-only
 * browser visibility, comes from RestCommandDefinition.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class RestSwitchCommandDefinition : RestCommandDefinition
    {
        private static RestSwitchCommandDefinition _instance;

        /// <summary>
        /// Built on first use and then reused; since the constructor is private, this property is
        /// the way to obtain the command.
        /// </summary>
        public static RestSwitchCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RestSwitchCommandDefinition());
            }
        }

        public override string ID
        {
            get { return "Settings.RestSwitch"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.AccessSwitches; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Rest switches", "Settings"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Disable switch access for all cells but this one.", "Settings"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return StringTranslator.T("Change colour while resting switches.", "Settings"); }
        }

        /// <summary>
        /// Lists only Switches, in a new array on each read.
        /// </summary>
        public override AccessDeviceType[] AccessDeviceTypes
        {
            get
            {
                return new [] { AccessDeviceType.Switches };
            }
        }

        /// <summary>
        /// The language argument is unused; one switch rest symbol is yielded.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "rest_switch.wmf";
        }

        private RestSwitchCommandDefinition()
        {
        }
    }
}
