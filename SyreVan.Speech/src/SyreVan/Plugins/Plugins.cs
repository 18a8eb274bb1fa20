// The D-Bur engine imports this namespace; nothing of it is used here.
namespace SyreVan.Plugins
{
}
