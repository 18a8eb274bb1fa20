/*
 * Model for one grid set: its translated name, command and hotspot categories, background colour,
 * symbol, script key and host URIs. GetCommandCategoriesByType is a lazy iterator. For the two
 * grid command types it builds filtered copies of the command categories. For AutoContent it
 * passes the hotspot categories through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    public class AccessibleAppsGridSet
    {
        public string GridSetName => StringTranslator.T(Id, "Web Browser Accessible Websites");
        public string Id { get; set; }
        public IEnumerable<AccessibleAppsCommandCategory> GridCommandCategories { get; set; }
        public IEnumerable<AccessibleAppsCommandCategory> GridHotSpotCategories { get; set; }
        public Color BackgroundColor { get; set; }
        public string Symbol { get; set; }
        public string JavaScriptKey { get; set; }
        public List<System.Uri> HostOnlyUris { get; set; }

        public AccessibleAppsGridSet()
        {
            GridCommandCategories = new List<AccessibleAppsCommandCategory>();
            GridHotSpotCategories = new List<AccessibleAppsCommandCategory>();
        }

        /// <summary>
        /// Because the method uses yield, nothing runs until the result is first enumerated, and
        /// that includes the exception for an unknown type.
        /// </summary>
        public IEnumerable<AccessibleAppsCommandCategory> GetCommandCategoriesByType(CommandType commandType)
        {
            switch (commandType)
            {
                case CommandType.GridAnimation:
                case CommandType.GridMetadata:
                    // Get all commands which contain this commandType and relocate them to a seperate object
                    foreach (var currentCategory in GridCommandCategories)
                    {
                        // Each new category keeps the original id but holds only the matching
                        // commands, and categories with no match are left out. For example, a
                        // category with two GridAnimation commands and one GridMetadata command
                        // yields a copy holding just the two when asked for GridAnimation.
                        var commands = currentCategory.CommandList.Where(cl => cl.Type == commandType).ToList();
                        if (commands.Any())
                        {
                            yield return new AccessibleAppsCommandCategory { Id = currentCategory.Id, CommandList = commands };
                        }
                    }

                    break;

                case CommandType.AutoContent:
                    foreach (var hotSpotCategory in GridHotSpotCategories)
                    {
                        yield return hotSpotCategory;
                    }
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(commandType), commandType, null);
            }
        }
    }
}
