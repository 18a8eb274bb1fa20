/*
 * Shared read/write flow for XML-backed models. Reading finds the child named ElementName (or
 * takes a given element), builds the model and remembers the source element on it. Writing reuses
 * that remembered element when present, so unknown content survives a round trip, and otherwise
 * creates a fresh element.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    public abstract class StorageSerializerBase<T> : IStorageSerializer<T> where T : class, IStorageSerializable, new()
    {
        public abstract string ElementName { get; }
        protected abstract T DeserializeInternal(XElement element);
        protected abstract void SerializeInternal(T value, XElement element);

        protected virtual bool CreateIfNull => true;

        public T Deserialize(XContainer parentElement)
        {
            var element = parentElement.Element(ElementName);
            return DeserializeImpl(element);
        }

        public T DeserializeDirect(XElement element)
        {
            return DeserializeImpl(element);
        }

        private T DeserializeImpl(XElement element)
        {
            // With the default CreateIfNull, a missing element yields a default-constructed model
            // with no remembered element; a subclass returning false passes null to
            // DeserializeInternal instead.
            if (element == null && CreateIfNull)
            {
                return new T();
            }

            var result = DeserializeInternal(element);
            if (result is not null)
            {
                result.OriginalElement = element;
            }

            return result;
        }

        public XElement Serialize(T value)
        {
            // A null value gives a null element, as does a model that was never read when
            // CanSerialize rejects it.
            if (value == null || (value.OriginalElement is null && !CanSerialize(value)))
            {
                return null;
            }

            // Writing into the remembered element edits the loaded XML tree directly, rather than
            // a copy of it.
            var element = value.OriginalElement ?? new XElement(ElementName);

            SerializeInternal(value, element);
            return element;
        }

        protected virtual bool CanSerialize(T value)
        {
            return true;
        }
    }
}
