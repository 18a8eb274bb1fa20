/*
 * Maps a command to a "command" element with an "id" child and "parameter" children, each tagged
 * with an "index" attribute. Reading fills the parameter map by index. Writing updates the id in
 * place, removes every existing parameter element and then appends one CDATA parameter per map
 * entry, so other content in the element is kept.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Grid2.Common;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    internal class CommandSerializer : StorageSerializerBase<Command>
    {
        public override string ElementName => "command";

        protected override Command DeserializeInternal(XElement element)
        {
            var command = new Command();

            command.Id = element.GetElementStringValue(XmlConstants.Id, string.Empty);

            foreach (var paraChild in element.Elements(XmlConstants.Parameter))
            {
                // A parameter without an index attribute gets index 1; a repeated index overwrites
                // the earlier entry, so the last one wins.
                var index = paraChild.GetAttributeIntValue(XmlConstants.Index, 1);
                command.Parameters[index] =  new CommandParameter(paraChild.Value);
            }

            return command;
        }

        protected override void SerializeInternal(Command value, XElement element)
        {
            element.ReplaceElementValue(XmlConstants.Id, value.Id);

            // ToList takes a snapshot first, because removing elements while lazily walking
            // Elements() could skip some.
            foreach (var paraChild in element.Elements(XmlConstants.Parameter).ToList())
            {
                paraChild.Remove();
            }

            foreach (var target in value.Parameters)
            {
                // CDATA keeps characters like '<' and '&' in the value unescaped; new parameters
                // are appended after any remaining children.
                element.Add(new XElement(XmlConstants.Parameter, new XAttribute(XmlConstants.Index, target.Key), new XCData(target.Value.Value)));
            }
        }

        private static class XmlConstants
        {
            public const string Id = "id";
            public const string Parameter = "parameter";
            public const string Index = "index";
        }
    }
}
