using System;
using Newtonsoft.Json;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    /// <summary>
    /// Reads and writes a colour in a grid set's json file in its HTML form ("#RRGGBB" or "#RRGGBBAA").
    /// </summary>
    public class HtmlColorJsonConverter : JsonConverter<Color>
    {
        public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var html = reader.Value as string;
            return string.IsNullOrEmpty(html) ? existingValue : Color.FromHtmlColor(html);
        }

        public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToHtmlColor());
        }
    }
}
