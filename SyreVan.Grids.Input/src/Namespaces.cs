// Namespaces that files of this part import and that hold no types of their own here.
namespace SyreVan.EyeGaze.Samples { }
namespace SyreVan.Grids.InversionOfControl { }
namespace SyreVan.Grids.Input.Windows { }
namespace SyreVan.Grids.Storage.Grid3.UserSettings.Behaviour { }
