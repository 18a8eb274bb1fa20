/*
 * Serializable description of one accessory, under the root element receiver: its transmitter,
 * address, port, display name, image and per-action settings. The Type string links it to a
 * command-definition catalogue. Missing actions are built on demand through
 * AccessoryActionCommandFactory, using this accessory's transmitter, address and port. UIDs are
 * made unique against a set supplied by the caller.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    [XmlRoot("receiver")]
    public class AccessorySettings : SerializableBase<AccessorySettings>
    {
        [XmlAttribute("uid")]
        public string UID { get; private set; }

        [XmlIgnore]
        public bool IsDeleted { get; set; }

        [XmlAttribute("isdefault")]
        public bool IsDefault { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("controller")]
        public TransmitterType Transmitter { get; set; }

        [XmlAttribute("ipaddress")]
        public string IPAddress { get; set; }

        [XmlAttribute("port")]
        public string Port { get; set; }

        [XmlElement("friendlyname")]
        public string FriendlyName { get; set; }

        [XmlArray("actions")]
        [XmlArrayItem("action", typeof(AccessoryActionSettings))]
        public List<AccessoryActionSettings> Actions { get; set; }

        public GridImage Image { get; set; }

        /// <summary>
        /// Finds the catalogue entry whose AccessoryType equals Type. It is null when none matches,
        /// and SingleOrDefault throws if two entries share the type.
        /// </summary>
        [XmlIgnore]
        public AccessoryActionCommandDefinition AccessoryDefinition => 
            AccessoryActionCommandDefinition.All.SingleOrDefault(r => r.AccessoryType == Type);

        public AccessorySettings()
        {
            Actions = new List<AccessoryActionSettings>();
            Image = new GridImage();
        }

        /// <summary>
        /// Generates a new GUID when UID is null, empty or already in existingUIDs, then adds the
        /// final UID to the set so later calls see it. It returns true only when it generated a
        /// UID. Example: if two accessories load with the same UID, the first keeps it and the
        /// second gets a fresh GUID.
        /// </summary>
        public bool EnsureUID(HashSet<string> existingUIDs)
        {
            var hasGenerated = string.IsNullOrEmpty(UID) || existingUIDs.Contains(UID);
            if (hasGenerated)
            {
                UID = Guid.NewGuid().ToString();
            }

            existingUIDs.Add(UID);

            return hasGenerated;
        }

        public AccessoryActionSettings GetAction(AccessoryAction action)
        {
            return Actions.FirstOrDefault(x => x.Id == action);
        }

        /// <summary>
        /// An existing entry is returned unchanged. Otherwise a new entry is appended to Actions,
        /// so repeated calls for one id return the same object.
        /// </summary>
        public AccessoryActionSettings GetOrCreateAction(AccessoryAction action)
        {
            var settings = GetAction(action);
            if (settings == null)
            {
                // This is null when Type matches no catalogue entry or the entry lacks this
                // action. In that case the factory returns null and the stored action has no
                // command.
                var actionDefinition = AccessoryDefinition?.Actions.SingleOrDefault(a => a.Id == action);

                settings = new AccessoryActionSettings
                {
                    Id = action,
                    Command = AccessoryActionCommandFactory.CreateAccessoryActionCommand(
                        Transmitter,
                        IPAddress,
                        Port,
                        actionDefinition),
                };

                Actions.Add(settings);
            }

            return settings;
        }
    }
}
