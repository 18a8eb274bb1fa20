/*
 * Reads and writes a "commands" element whose "command" children each go through
 * CommandSerializer. Reading keeps document order, and a missing element gives an empty
 * collection. Writing clears the element and appends one serialized element per command, so the
 * output follows the collection's order.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    internal class CommandCollectionSerializer : StorageSerializerBase<CommandCollection>
    {
        public override string ElementName => "commands";

        protected override CommandCollection DeserializeInternal(XElement element)
        {
            var collection = new CommandCollection();

            if (element != null)
            {
                foreach (var commandChild in element.Elements(XmlConstants.Command))
                {
                    // DeserializeDirect is used because the child element is already in hand; it
                    // also records that element on the command for later in-place writes.
                    collection.Add(new CommandSerializer().DeserializeDirect(commandChild));
                }
            }

            return collection;
        }

        protected override void SerializeInternal(CommandCollection value, XElement element)
        {
            // Detaches the old command elements; a command read earlier gets its own detached
            // element back from Serialize, updated, and appended again.
            element.ReplaceNodes(string.Empty);

            foreach (var target in value)
            {
                element.Add(new CommandSerializer().Serialize(target));
            }
        }

        private static class XmlConstants
        {
            public const string Command = "command";
        }
    }
}
