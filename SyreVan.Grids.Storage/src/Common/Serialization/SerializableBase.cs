/*
 * Adds change tracking by keeping a snapshot of an object's serialized XML and its external file
 * list. ResetChanged takes the snapshot, GetHasChanged reserializes and compares against it, and
 * GetOriginal rebuilds a new object from the snapshot text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public abstract class SerializableBase<T> : SerializableUnknownNodesBase<T> where T : SerializableBase<T>, new()
    {
        private IReadOnlyList<StorageSaveableWrapper> _originalFiles;
        private StringBuilder _originalDocument;

        public T GetOriginal()
        {
            var original = _originalDocument?.ToString();
            if (original == null)
            {
                return null;
            }

            var reader = XmlReader.Create(new StringReader(original), CustomXmlSerializer.CreateXmlReaderSettings());
            // The context has no file loader, so the copy is rebuilt from the stored XML text
            // alone.
            return (T) CustomXmlSerializerCache.GetSerializer(GetType()).Deserialize(reader, new DeserializationContext(null));
        }

        protected override bool GetHasChanged()
        {
            // Without a snapshot, that is before ResetChanged has ever run, the object always
            // counts as changed.
            if (_originalDocument == null)
            {
                return true;
            }

            var builder = new StringBuilder();
            var serialized = Serialize(builder);
            if (!builder.Equals(_originalDocument))
            {
                return true;
            }

            // Loaded external files that report their own changes count even when the XML text is
            // identical.
            if (serialized.Any(f => f.IsLoaded && f.HasChanged))
            {
                return true;
            }

            // The external file names are sorted and compared as lists, so any file added, removed
            // or renamed counts as a change regardless of order.
            return !serialized.Select(f => f.FileName).OrderBy(f => f).SequenceEqual(_originalFiles.Select(f => f.FileName).OrderBy(f => f));
        }

        public override void ResetChanged()
        {
            var builder = new StringBuilder();
            _originalFiles = Serialize(builder);
            _originalDocument = builder;
        }
    }
}
