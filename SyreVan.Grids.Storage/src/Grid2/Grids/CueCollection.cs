/*
 * A list of cues that also keeps an XML element through the storage-serializable interface.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class CueCollection : List<Cue>, IStorageSerializable
  {
    XElement IStorageSerializable.OriginalElement { get; set; }
  }
}
