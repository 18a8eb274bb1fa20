/*
 * Holds one command entry read from JSON, with an id and a command type that must be present and
 * an optional symbol.
 */
using Newtonsoft.Json;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    public class AccessibleAppsCommandDto
    {
        [JsonProperty(Required = Required.Always)]
        public string Id { get; set; }

        [JsonProperty(Required = Required.Always)]
        public CommandType Type;

        /// <summary>
        /// Left null when the entry has no symbol.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public string Symbol { get; set; }
    }
}
