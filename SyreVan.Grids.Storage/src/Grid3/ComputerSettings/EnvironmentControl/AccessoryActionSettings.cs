/*
 * One stored accessory action: an id attribute and the command it runs, plus two computed flags
 * that are kept out of the XML.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl
{
    public class AccessoryActionSettings : KeepsUnknownNodesBase
    {
        [XmlAttribute("id")]
        public AccessoryAction Id { get; set; }

        [XmlElement("command")]
        public Command Command { get; set; }

        /// <summary>
        /// True only when a command exists and its definition is the learnable one, which the
        /// factory assigns to seven transmitter types.
        /// </summary>
        [XmlIgnore]
        public bool IsLearnable =>
            Command != null &&
            Command.CommandDefinition is LearnableTransmitterCommandDefinition;

        [XmlIgnore]
        public bool IsConfigured
        {
            // A null command, or a definition that is not a TransmitterCommandDefinitionBase,
            // counts as not configured. Otherwise the definition decides by inspecting this
            // command.
            get
            {
                var commandDefinitionBase = Command == null ? null : Command.CommandDefinition as TransmitterCommandDefinitionBase;
                return commandDefinitionBase != null && commandDefinitionBase.IsConfigured(Command);
            }
        }
    }
}
