/*
 * One phrase link: original text, its replacement text and a picture, all stored as XML child
 * values.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Grids;

namespace SyreVan.Grids.Storage.Grid2.PhraseLinking
{
  public class PhraseLink : StorageSerializableBase
  {
    public string Original { get; set; }
    public string Replacement { get; set; }
    public GridImage Picture { get; set; }
  }
}
