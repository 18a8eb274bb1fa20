/*
 * Holds the global switch filtering and long-hold options and the per-switch command lists.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Grid3.Common.Upgrade;
using SyreVan.Grids.Storage.Grid3.Common.Validation;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class UserSwitchSettings : SettingsWithDefaults
    {
        public bool FilterShortPresses { get; set; }

        public TimeSpan FilterShortPressesTime { get; set; }

        public bool FilterRepeatPresses { get; set; }

        public TimeSpan FilterRepeatPressesTime { get; set; }

        public bool LongHold { get; set; }

        public TimeSpan LongHoldTime { get; set; }

        public bool PlaySoundOnLongHold { get; set; }

        public bool AcceptOnSwitchPress { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(SwitchCommands))]
        public SwitchCommandsCollection SwitchCommandsCollection { get; set; }

        public AccessibleButtonConfig AccessibleButtonConfig { get; set; }

        /// <summary>
        /// Does not call the base, so the attribute helper is not run for this class and every
        /// default is assigned here.
        /// </summary>
        public override void SetDefaults(bool fromConstructor = false)
        {
            FilterShortPresses = false;
            FilterRepeatPressesTime = TimeSpan.FromSeconds(0.1);
            FilterRepeatPresses = false;
            FilterShortPressesTime = TimeSpan.FromSeconds(0.1);
            LongHold = false;
            LongHoldTime = TimeSpan.FromSeconds(4);
            // Each reset replaces both objects, which drops any switch commands held before.
            SwitchCommandsCollection = new SwitchCommandsCollection();
            AccessibleButtonConfig = new AccessibleButtonConfig();

            // When called from the constructor, AcceptOnSwitchPress keeps its false default; an
            // explicit later reset turns it on.
            if (!fromConstructor)
                AcceptOnSwitchPress = true;
        }
    }
}
