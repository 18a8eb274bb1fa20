/*
 * Collects notifications by enqueueing them one at a time.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;

public interface INotificationService
{
    void Enqueue(Notification notification);
}
