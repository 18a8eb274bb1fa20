// Namespaces the files name with a using and that hold nothing of their own here.
namespace SyreVan.EriskayLib.Types
{
}

namespace SyreVan.Grids.Input.Utils
{
}
