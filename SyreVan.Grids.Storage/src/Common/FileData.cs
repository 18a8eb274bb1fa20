using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>
    /// The contents of one file kept beside a serialized object (a picture, a sound, a document...).
    /// Its data is held in memory, or read on first use from the archive it was loaded from. It counts
    /// as changed while its data is new, or once it is saved to another path than it was loaded from.
    /// </summary>
    public class FileData : IStorageSaveable
    {
        private static readonly char[] InvalidFileNameChars = "<>:\"/\\|?*".Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();

        private readonly object _lock = new object();
        private byte[] _data;
        private Func<Stream> _getStream;
        private string _fullPath;
        private bool _hasChanged;

        private FileData(string fileName, byte[] data, Func<Stream> getStream, string fullPath, bool hasChanged)
        {
            FileName = fileName;
            _data = data;
            _getStream = getStream;
            _fullPath = fullPath;
            _hasChanged = hasChanged;
        }

        /// <summary>The name the file is stored under, relative to its owner (often just its extension).</summary>
        public string FileName { get; }

        public string FileExtension => Path.GetExtension(FileName);

        public byte[] Data
        {
            get
            {
                lock (_lock)
                {
                    if (_data == null && _getStream != null)
                    {
                        using (var stream = _getStream())
                        {
                            _data = ReadAll(stream);
                        }
                    }
                    return _data;
                }
            }
        }

        public bool IsLoaded => _data != null || _getStream == null;

        public bool HasContent => _data != null ? _data.Length > 0 : _getStream != null;

        public bool HasChanged => _hasChanged;

        public void ResetChanged()
        {
            _hasChanged = false;
        }

        /// <summary>Records the path the file is saved to; a new path makes it changed, so it is written there.</summary>
        public void UpdateFullPath(string fullPath)
        {
            if (!string.Equals(_fullPath, fullPath, StringComparison.Ordinal))
            {
                _fullPath = fullPath;
                _hasChanged = true;
            }
        }

        public Stream Save(List<StorageSaveableWrapper> dynamicFiles)
        {
            return new MemoryStream(Data ?? new byte[0], false);
        }

        public Stream GetStream()
        {
            var data = _data;
            if (data == null && _getStream != null)
            {
                return _getStream();
            }
            return data == null ? null : new MemoryStream(data, false);
        }

        public ISymbol GetSymbol()
        {
            return new DataSymbol(GetStream, FileName);
        }

        public bool IsDataEqual(FileData other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var data = Data;
            var otherData = other.Data;
            return data == null ? otherData == null : otherData != null && data.AsSpan().SequenceEqual(otherData);
        }

        public FileData Clone()
        {
            return WithFileName(FileName);
        }

        public FileData WithFileName(string fileName)
        {
            lock (_lock)
            {
                return new FileData(fileName, _data, _getStream, _fullPath, _hasChanged);
            }
        }

        public override string ToString()
        {
            return FileName;
        }

        public static FileData FromBytes(string fileName, byte[] data, bool dispose = true)
        {
            return data == null ? null : new FileData(fileName, data, null, null, true);
        }

        /// <summary>Reads the stream into a new file; a null stream gives null. The stream is disposed when asked.</summary>
        public static FileData FromStream(string fileName, Stream stream, bool dispose = true)
        {
            if (stream == null)
            {
                return null;
            }
            try
            {
                return new FileData(fileName, ReadAll(stream), null, null, true);
            }
            finally
            {
                if (dispose)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>A file whose data is read from the stream on first use; it is unchanged while it stays at <paramref name="fullPath"/>.</summary>
        public static FileData FromStreamFunc(string fileName, Func<Stream> getStream, string fullPath = null)
        {
            return new FileData(fileName, null, getStream, fullPath, fullPath == null);
        }

        public static string RemoveInvalidChars(string name)
        {
            return name == null ? null : new string(name.Where(c => !InvalidFileNameChars.Contains(c)).ToArray());
        }

        public static string BytesToHumanReadableString(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unit = 0;
            while (Math.Abs(size) >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return unit == 0 ? $"{bytes} {units[0]}" : $"{size:0.#} {units[unit]}";
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
