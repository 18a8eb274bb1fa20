// The namespace that users of the library name with a using; it holds no types.
namespace SyreVan.EriskayLib.Types
{
}
