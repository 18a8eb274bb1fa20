/*
 * Holds commands in an observable list that also keeps the XML element it was read from, so a
 * serializer can write changes back into that same element.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common
{
    public class CommandCollection : ObservableCollection<Command>, IStorageSerializable
    {
        XElement IStorageSerializable.OriginalElement { get; set; }

        public CommandCollection(IEnumerable<Command> commands)
            : base(commands)
        {
        }

        public CommandCollection()
        {
        }
    }
}
