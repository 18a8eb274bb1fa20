/*
 * Groups the user's access methods with the switch settings and builds the combined
 * switch-to-action map.
 */
using SyreVan.Grids.Storage.Grid3.Common.Upgrade;
using SyreVan.Grids.Storage.Grid3.Common.Validation;
using SyreVan.Grids.Storage.Utils;
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class UserAccessSettings : KeepsUnknownNodesBase
    {
        /// <summary>
        /// Each XmlArrayItem names a concrete access-method subclass so that XmlSerializer can
        /// write and read it inside the array.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(EliminationAccessMethod))]
        [XmlArrayItem(typeof(GroupScanningAccessMethod))]
        [XmlArrayItem(typeof(JoystickScanningAccessMethod))]
        [XmlArrayItem(typeof(PointerAccessMethod))]
        [XmlArrayItem(typeof(TouchAccessMethod))]
        [XmlArrayItem(typeof(EyeGazeAccessMethod))]
        [XmlArrayItem(typeof(VoiceRecognitionAccessMethod))]
        public UserAccessMethodCollection AccessMethods { get; set; }

        public UserSwitchSettings SwitchSettings { get; set; }

        public bool IsFastTypingEnabled { get; set; }

        public UserAccessSettings()
        {
            AccessMethods = new UserAccessMethodCollection();
            SwitchSettings = new UserSwitchSettings();
        }

        public SwitchActionDictionary GetSwitchActionLinks()
        {
            var links = new SwitchActionDictionary();

            // Only enabled methods contribute, in collection order, so a later method binding the
            // same switch overwrites an earlier one. Every method receives the global long-hold
            // flag.
            foreach (var accessMethod in this.AccessMethods)
            {
                if (accessMethod.IsEnabled)
                    accessMethod.PopulateSwitchActionLinks(links, this.SwitchSettings.LongHold);
            }

            // The per-switch commands are folded in last by PopulateSwitchCommandActions, and its
            // result is what is returned.
            return links.PopulateSwitchCommandActions(SwitchSettings.SwitchCommandsCollection);
        }
    }
}
