/*
 * Extension helpers that search plug-in definitions for an auto-content or workspace cell type by
 * subtype name, plus a lookup of the platform's short time pattern for a culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Utils
{
    public static class PlugInExtensions
    {
        public static AutoContentSource CreateAutoContentSource(this IEnumerable<IPlugInDefinition> plugInDefs, string autoContentType, bool useThumbnailContent)
        {
            // SingleOrDefault throws if two plug-ins register the same subtype. The result is null
            // when no match exists or the match has no fabricator.
            return plugInDefs.SelectMany(p => p.AutoContentCellTypes).SingleOrDefault(a => a.Info.CellSubType == autoContentType)?.EditViewModelFabricator?.Invoke(useThumbnailContent);
        }

        public static bool FindWorkspaceDefinition(this IEnumerable<IPlugInDefinition> plugInDefs, string workspaceContentType, out IPlugInDefinition plugInDef, out WorkspaceCell workspaceDef)
        {
            // Pairs each workspace with its owning plug-in, so both can be returned through the
            // out parameters.
            var result = plugInDefs.SelectMany(p => p.WorkspaceCellTypes, (plugIn, workspace) => new { plugIn, workspace }).SingleOrDefault(x => x.workspace.Info.CellSubType == workspaceContentType);

            plugInDef = result?.plugIn;
            workspaceDef = result?.workspace;

            // Returns false, with both outputs null, when no workspace matches.
            return plugInDef != null && workspaceDef != null;
        }

        public static string GetDigitalClockFormatString(this CultureInfo cultureInfo)
        {
            return ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().GetShortTimePattern(cultureInfo);
        }
    }
}
