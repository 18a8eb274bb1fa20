/*
 * One factory method that returns the default none image, typed only as object.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.Services
{
    public interface IWindowResourceLoader
    {
        object CreateDefaultNoneImage();
    }
}
