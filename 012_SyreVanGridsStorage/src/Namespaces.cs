// Namespaces that files of this part name in a `using` and that hold nothing they use. They are
// declared here (and not in the application, 007) so that this part needs nothing above it.

namespace SyreVan.Common.Extensions { }
namespace SyreVan.Common.Serialization { }
namespace SyreVan.EyeGaze.IO { }
namespace SyreVan.Grids.Commands { }
namespace SyreVan.Grids.Grid3.Actions { }
namespace SyreVan.Grids.Grid3.Files.FileSystem { }
namespace SyreVan.Grids.Grid3.UserSettings { }
namespace SyreVan.Grids.Storage.DropBox { }
namespace SyreVan.Grids.Storage.Grid3.Common.Upgrade { }
namespace SyreVan.Grids.Storage.Grid3.Common.Validation { }
namespace SyreVan.Grids.Storage.Grid3.PageObjectModel { }
namespace SyreVan.Grids.Storage.Grid3.Palettes { }
namespace SyreVan.Grids.Storage.Grid3.TranslationServices { }
namespace SyreVan.Grids.Storage.OptiKey { }
namespace SyreVan.Grids.Storage.PCSpeak { }
namespace SyreVan.Grids.Storage.PlugIns.Common { }
namespace SyreVan.Grids.Storage.PlugIns.Framework.UI { }
namespace SyreVan.Grids.Storage.PlugIns.RuntimeExecution { }
namespace SyreVan.Grids.Storage.Saw { }
namespace SyreVan.Grids.Storage.Windows.Speech { }
namespace SyreVan.Grids.Storage.XmlSerialization.Mappings.TypeSerializers { }
