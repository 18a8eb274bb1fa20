/*
 * A cue pairs an identifier string with its text.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class Cue : StorageSerializableBase
  {
    public string Id { get; set; }
    public string Text { get; set; }
  }
}
