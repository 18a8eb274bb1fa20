/*
 * Groups commands under an id. The display name is that id translated in the accessible websites
 * context, and the list starts empty rather than null.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    public class AccessibleAppsCommandCategory
    {
        public string Name => StringTranslator.T(Id, "Web Browser Accessible Websites");
        public string Id { get; set; }
        public List<AccessibleAppsCommand> CommandList { get; set; }

        public AccessibleAppsCommandCategory()
        {
            CommandList = new List<AccessibleAppsCommand>();
        }
    }
}
