#region -- Using statements --


#endregion

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
}
