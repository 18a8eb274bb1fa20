/*
 * Raw shape of one grid set JSON file. Only the id is required, so every other property stays null
 * when the file omits it, including both category lists and the host list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    public class AccessibleAppsGridSetDto
    {
        [JsonProperty(Required = Required.Always)]
        public string Id { get; set; } 

        [JsonProperty(Required = Required.Default)]
        public List<AccessibleAppsCommandCategoryDto> GridCommandCategories { get; set; }

        [JsonProperty(Required = Required.Default)]
        public List<AccessibleAppsCommandCategoryDto> GridHotSpots { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string BackgroundColor { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Symbol { get; set; }

        // This will set it to null if the field isn't set
        [JsonProperty(Required = Required.Default)]
        public string Key { get; set; }

        /// <summary>
        /// Host strings exactly as written in the file, or null when the field is absent.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public List<string> HostOnlyUris { get; set; }
    }
}
