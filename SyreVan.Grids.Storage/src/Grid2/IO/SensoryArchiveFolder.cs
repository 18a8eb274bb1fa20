/*
 * Opens a SensoryArchive 2 file for reading and presents its records as archive folders and
 * entries. The constructor checks the header, then parses every file record into a
 * case-insensitive map keyed by the stored short name. Subfolders share that same map, lookups
 * swap between forward and back slashes, and each entry reads its bytes lazily from the archive
 * stream only when asked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Grid2.IO
{
  public class SensoryArchiveFolder : CompressedArchiveFolderBase<string>
  {
    private readonly Dictionary<string, FileRecord2> _fileRecords;

    public SensoryArchiveFolder(string name, Stream stream) : base(string.Empty, ArchiveMode.Read, null)
    {
      _name = name;
      _archiveStream = stream;
      _fileRecords = new Dictionary<string, FileRecord2>(StringComparer.OrdinalIgnoreCase);

      // leaveOpen is true so the stream survives the reader and entries can seek in it later.
      using (var reader = new BinaryReader(_archiveStream, Encoding.UTF8, true))
      {
        // Reads 41 bytes but decodes only the first 40 as UTF-16, that is 20 characters, trimming
        // trailing NULs before the format check.
        var fileType = Encoding.Unicode.GetString(reader.ReadBytes(41), 0, 40).TrimEnd('\0');
        if (fileType != "SensoryArchive 2")
        {
          throw new InvalidDataException("Unrecognised file format");
        }
        
        var encoding = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().GetLocalEncoding(true);
        var totalRecords = reader.ReadInt32();

        // Each record takes 36 fixed bytes (four two-byte length prefixes, four ints and 12
        // skipped bytes) plus the bytes of its four strings.
        for (var loop = 0; loop < totalRecords; loop++)
        {
          var item = new FileRecord2();

          var fullName = ReadString(reader, encoding);
          var shortName = ReadString(reader, encoding);
          item.filename = fullName.Substring(fullName.Length - shortName.Length);
          item.offset = reader.ReadInt32();
          item.size = reader.ReadInt32();

          reader.ReadInt32(); // Unknown

          ReadString(reader, encoding);  // Original file
          ReadString(reader, encoding);  // Compressor

          item.OriginalSize = reader.ReadInt32();

          // skip over extra bytes
          reader.ReadBytes(12);
          // When two records share a name, ignoring case, the first one read is kept.
          if (!_fileRecords.ContainsKey(item.filename))
          {
            _fileRecords.Add(item.filename, item);
          }
        }
      }
    }

    private static string ReadString(BinaryReader reader, Encoding encoding)
    {
        // Strings carry a two-byte length counted in bytes, so one string is at most 65535 bytes.
        var length = reader.ReadUInt16();
        return encoding.GetString(reader.ReadBytes(length), 0, length);
    }

    private SensoryArchiveFolder(Dictionary<string, FileRecord2> tags, string internalPath, SensoryArchiveFolder parent)
      : base(internalPath, ArchiveMode.Read, parent)
    {
      _fileRecords = tags;
    }

    protected override IArchiveFolder GetSubfolder(string name)
    {
      // Subfolders reuse the parent's dictionary rather than copying it.
      return new SensoryArchiveFolder(_fileRecords, name, this);
    }

    protected override IEnumerable<string> GetZipEntries()
    {
      // Keys are exposed with forward slashes; GetArchiveEntry and GetZipEntry swap them back and
      // trim before the lookup.
      return _fileRecords.Keys.Select(f => f.Replace('\\', '/'));
    }

    protected override string GetZipEntryFullName(string zipEntry)
    {
      return zipEntry;
    }

    protected override IArchiveEntry GetArchiveEntry(string zipEntry)
    {
      FileRecord2 record;
      return _fileRecords.TryGetValue(zipEntry.Replace('/', '\\').Trim(), out record) ? new SensoryArchiveEntry(record, _archiveStream, zipEntry) : null;
    }

    protected override string GetZipEntry(string fullName)
    {
      return !_fileRecords.ContainsKey(fullName.Replace('/', '\\').Trim()) ? null : fullName;
    }

    public override Stream WriteEncryptedEntry(string path)
    {
      throw new NotImplementedException();
    }

    public override void RenameEntry(string sourcePath, string destinationPath)
    {
      throw new NotImplementedException();
    }

    public override void Dispose()
    {
      // Only the folder with an empty internal path disposes the shared stream, so disposing a
      // subfolder leaves it open.
      if (_internalPath == string.Empty)
      {
        _archiveStream.Dispose();
      }
    }
  }

  internal class FileRecord2
  {
    public string filename;
    public int offset;
    public int size;
    /// <summary>
    /// A value above zero means the stored bytes are deflate-compressed.
    /// </summary>
    public int OriginalSize;
  }
}
