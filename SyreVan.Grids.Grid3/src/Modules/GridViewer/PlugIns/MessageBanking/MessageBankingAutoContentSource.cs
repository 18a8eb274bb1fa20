/*
 * Abstract base for the message-banking sources. The plug-in pushes each newly selected category
 * to every source through this one call, and the flag decides whether the view returns to its
 * first page.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Text.MessageBanking;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;

abstract class MessageBankingAutoContentSource: AutoContentSource
{
    public abstract void SetItems(IMessageBankRepository messageBankRepository, string category, bool goToFirstPage);
}
