/*
 * Presents an IStorageSaveable under a different file name, the path taken from its container key,
 * and forwards every other member to the wrapped value. Only IsLoaded tolerates a null value, so
 * callers such as Save check IsLoaded before touching the other members.
 */
using SyreVan.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SyreVan.Grids.Storage.Common
{
    [DebuggerDisplay("FileName = {FileName}")]
    public class StorageSaveableWrapper : IStorageSaveable, IPostSaveHandler
    {
        private readonly IStorageSaveable _value;

        public bool IsLoaded
        {
            get { return _value!=null && _value.IsLoaded; }
        }

        public string FileName { get; }

        public bool HasContent
        {
            get { return _value.HasContent; }
        }

        public bool HasChanged
        {
            get { return _value.HasChanged; }
        }

        internal IStorageSaveable Value
        {
            get { return _value; }
        }

        /// <summary>
        /// The wrapper always implements IPostSaveHandler, so SaveFiles always calls this. The call
        /// is passed on only when the wrapped value handles it too.
        /// </summary>
        void IPostSaveHandler.OnFinishedSave(Func<Stream> getStream)
        {
            (_value as IPostSaveHandler)?.OnFinishedSave(getStream);
        }

        public StorageSaveableWrapper(IStorageSaveable value, string fullPath)
        {
            _value = value;
            FileName = fullPath;
        }

        public void ResetChanged()
        {
            _value.ResetChanged();
        }

        public Stream Save(List<StorageSaveableWrapper> dynamicFiles)
        {
            // The caller's dynamic-file list is passed straight through, and null is allowed where
            // the caller collects nothing.
            return _value.Save(dynamicFiles);
        }
    }
}
