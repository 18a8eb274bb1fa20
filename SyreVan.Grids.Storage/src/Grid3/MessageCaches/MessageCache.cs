/*
 * Stores the message list and a synchronisation flag as one saveable unit, with GetFiles yielding
 * only the cache itself. Change tracking lives entirely in the Messages collection's IsDirty flag:
 * GetHasChanged reads it and ResetChanged clears it.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.MessageCaches
{
    public class MessageCache : SerializableUnknownNodesBase<MessageCache>
    {
        private bool _hasSynchronised;

        [XmlAttribute]
        public bool HasSynchronised
        {
            get
            {
                return _hasSynchronised;
            }
            set
            {
                _hasSynchronised = value;
                // Marks the cache dirty even when the value is unchanged, so the flag is saved
                // along with the messages.
                Messages.IsDirty = true;
            }
        }

        [XmlArray]
        [XmlArrayItem(typeof(Message))]
        public SerializableObservableCollection<Message> Messages { get; set; } = new();

        public IEnumerable<IStorageSaveable> GetFiles()
        {
            yield return this;
        }

        protected override bool GetHasChanged()
        {
            return Messages.IsDirty;
        }

        public override void ResetChanged()
        {
            Messages.IsDirty = false;
        }
    }
}
