/*
 * Base for models that are saved as whole documents. Change tracking works by re-serializing the
 * model and comparing the result with a stored text snapshot. PopulateOriginalFileData sets that
 * snapshot, the file name and the data serializer after loading, and ResetChanged re-takes the
 * snapshot after a save.
 */
using System.Text;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    public abstract class StorageSerializableSaveableBase : StorageSerializableBase, IStorageSaveable
    {
        public abstract string Serialize();

        [XmlIgnore]
        public LocalStorageSaveableDataSerializer DataSerializer { get; protected set; }

        [XmlIgnore]
        public string OriginalDocument { get; private set; }

        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// Returns the same instance it was given, so a loader can set these fields and return the
        /// value in one expression.
        /// </summary>
        internal static T PopulateOriginalFileData<T>(T value, string originalDocument, string fileName, LocalStorageSaveableDataSerializer dataSerializer)
            where T : StorageSerializableSaveableBase
        {
            value.DataSerializer = dataSerializer;
            value.OriginalDocument = originalDocument;
            value.FileName = fileName;
            return value;
        }

        bool IStorageSaveable.IsLoaded => true;

        public virtual bool HasContent => true;

        /// <summary>
        /// With no snapshot yet, the model counts as changed; otherwise it is serialized in full on
        /// every call and compared as text.
        /// </summary>
        public bool HasChanged => (OriginalDocument is null) ? true : Serialize() != OriginalDocument;

        public void ResetChanged()
        {
            OriginalDocument = Serialize();
        }

        /// <summary>
        /// The dynamic file list is not used; the serialized text is encoded as UTF-8 into a new
        /// in-memory stream.
        /// </summary>
        public Stream Save(List<StorageSaveableWrapper> dynamicFiles)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(Serialize()));
        }
    }
}
