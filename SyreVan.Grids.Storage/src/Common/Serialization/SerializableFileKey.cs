/*
 * Identifies a serializable file by its path for use as a key. Two keys are equal when their
 * runtime types match exactly and their paths compare equal ordinally, and loading goes through
 * SerializableUnknownNodesBase<T>.CreateOrLoad.
 */
using System;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public class SerializableFileKey<T> : IStorageContainerKey where T : SerializableUnknownNodesBase<T>, new()
    {
        private readonly string _filePath;

        public SerializableFileKey(string filePath)
        {
            _filePath = filePath;
        }

        protected bool Equals(SerializableFileKey<T> other) => string.Equals(_filePath, other._filePath);

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type comparison keeps keys for a different T, or for a subclass, from matching
            // even when the paths are the same.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((SerializableFileKey<T>) obj);
        }

        public override int GetHashCode() => _filePath.GetHashCode();

        /// <summary>
        /// The folder is read from the loader each time the delegate runs; CreateOrLoad falls back
        /// to a new default object when the file cannot be read.
        /// </summary>
        IStorageSaveable IStorageContainerKey.LoadFile(ExternalFileLoader fileLoader, bool forceLoadExternalFiles) => SerializableUnknownNodesBase<T>.CreateOrLoad(() => fileLoader.ArchiveFolder, _filePath, forceLoadExternalFiles);

        string IStorageContainerKey.GetFilePath() => _filePath;
    }
}
