// Namespaces that the drivers' files name in a using directive and that hold nothing they use.
namespace SyreVan.Util
{
}

namespace SyreVan.Common.Extensions
{
}

namespace SyreVan.EyeGaze.Desktop.API.Tobii
{
}
