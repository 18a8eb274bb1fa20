/*
 * Gives read access to one file stored inside a SensoryArchive 2 stream, using the offset, size
 * and original size that SensoryArchiveFolder parsed into a FileRecord2, and reading from the
 * stream it shares with that folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Grid2.IO
{
  internal class SensoryArchiveEntry : ArchiveEntryBase
  {
    private readonly FileRecord2 _fileRecord;
    private readonly Stream _archiveStream;
    private readonly string _path;

    public SensoryArchiveEntry(FileRecord2 fileRecord, Stream archiveStream, string path)
      : base(null)
    {
      _fileRecord = fileRecord;
      _archiveStream = archiveStream;
      _path = path;
    }

    public override Stream ReadEncrypted()
    {
      // An empty record yields null rather than an empty stream.
      if (_fileRecord.size == 0)
      {
        return null;
      }

      // The sum is taken as long so a large offset plus size cannot wrap past int.MaxValue and
      // slip through the length check.
      if (_fileRecord.offset < 0 || _fileRecord.size < 0 || (long)_fileRecord.offset + _fileRecord.size > _archiveStream.Length)
      {
        throw new InvalidDataException("Invalid file record");
      }

      // The first byte of each stored record is skipped, so a record of size 10 gives 9 bytes of
      // payload.
      _archiveStream.Position = _fileRecord.offset + 1;

      var data = new byte[_fileRecord.size - 1];
      _archiveStream.Read(data, 0, data.Length);
      var outputStream = new MemoryStream(data);

      // A positive original size marks raw deflate data, which is expanded into a fresh stream
      // rewound to 0; otherwise the bytes are returned as they were read.
      if (_fileRecord.OriginalSize > 0)
      {
        using (var dz = new DeflateStream(outputStream, CompressionMode.Decompress))
        {
          outputStream = new MemoryStream();
          dz.CopyTo(outputStream);
          outputStream.Position = 0;
        }
      }

    
        return outputStream;
    }

    public override void Delete(bool moveToRecyclebin = false)
    {
      throw new NotImplementedException();
    }

    public override string Name
    {
      get { return Path.GetFileName(FullName); }
    }

    public override string FullName
    {
      // Folder keys use backslashes, so forward slashes from zip-style paths are turned back.
      get { return _path.Replace('/', '\\'); }
    }
  }
}
