/*
 * Describes one named group of commands as read from JSON; deserialization fails unless both the
 * id and the command list are present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    public class AccessibleAppsCommandCategoryDto
    {
        [JsonProperty(Required = Required.Always)]
        public string Id { get; set; }
        [JsonProperty(Required = Required.Always)]
        public List<AccessibleAppsCommandDto> Commands { get; set; }
    }
}
