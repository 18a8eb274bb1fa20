/*
 * Pairs an archive entry with a display name.
 */
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
  public class SoundArchiveEntry
  {
    public string Name { get; private set; }

    public IArchiveEntry ArchiveEntry { get; private set; }

    public SoundArchiveEntry(IArchiveEntry archiveEntry, string name = null)
    {
      ArchiveEntry = archiveEntry;
      // Without an explicit name, the entry's file name minus its extension is used, e.g.
      // "hello.wav" gives "hello"; a null entry leaves the name null.
      Name = name ?? System.IO.Path.GetFileNameWithoutExtension(archiveEntry?.Name);
    }
  }
}
