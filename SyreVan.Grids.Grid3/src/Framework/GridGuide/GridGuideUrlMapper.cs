/*
 * Looks up the guide slug for a grid set by name. It uses a JSON object embedded in the assembly
 * whose keys are slugs and whose values are grid set names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace SyreVan.Grids.Grid3.Framework.GridGuide
{
    public class GridGuideUrlMapper
    {
        public static string MapGridSetNameToUriSlug(string gridSetName)
        {
            if (string.IsNullOrWhiteSpace(gridSetName))
                return null;

            // Reduces a path to a bare name before comparing; for example, 'Sets/Chat.gridset'
            // becomes 'Chat'.
            gridSetName = Path.GetFileNameWithoutExtension(gridSetName);

            using (var stream = typeof(GridGuideUrlMapper).GetTypeInfo().Assembly.GetManifestResourceStream("SyreVan.Grids.Grid3.Resources.gridguidemappings.json"))
            using (var reader = new StreamReader(stream))
            using (var jTextReader = new JsonTextReader(reader))
            {
                // The resource is read and parsed again on every call.
                var dictionary = new JsonSerializer().Deserialize<Dictionary<string, string>>(jTextReader);
                // Matching is whole-name and case-insensitive, so only entries with the input's
                // length can match. When nothing matches, null is returned.
                var gridsetMappings = dictionary.Select(d => new {Uri = d.Key, GridSetName = d.Value})
                    .OrderByDescending(g => g.GridSetName.Length);

                return gridsetMappings
                    .FirstOrDefault(p =>
                        gridSetName.Equals(p.GridSetName, System.StringComparison.OrdinalIgnoreCase)
                    )?.Uri;
            }
        }
    }
}
