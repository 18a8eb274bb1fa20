using SyreVan.Common;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    /// <summary>
    /// Represents the data transfer object for an accessible app grid set.
    /// </summary>
    public class AccessibleAppsGridSetDto
    {
        /// <summary>
        /// Gets or sets the ID of the accessible app grid set.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the list of  command categories available in the accessible app grid set.
        /// </summary>
        public List<AccessibleAppsCommandCategoryDto> GridCommandCategories { get; set; }

        /// <summary>
        /// Gets or sets the list of hot spot commands categories available in the accessible app grid set.
        /// </summary>
        public List<AccessibleAppsCommandCategoryDto> GridHotSpotCategories { get; set; }

        /// <summary>
        /// Gets or sets the background color of the accessible app grid set.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(HtmlColorJsonConverter))]
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the symbol associated with the accessible app grid set.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Gets or sets the JavaScript key (plugin name) used to map commands to a plugin.
        /// </summary>
        public string JavaScriptKey { get; set; }

        /// <summary>
        /// Gets or sets the list of allowed hosts for the accessible app grid set.
        /// </summary>
        public List<string> Hosts { get; set; }
    }
}
