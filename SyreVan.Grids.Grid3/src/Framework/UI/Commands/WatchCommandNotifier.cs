#region -- Using statements --
using System.Linq.Expressions;
#endregion

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
}
