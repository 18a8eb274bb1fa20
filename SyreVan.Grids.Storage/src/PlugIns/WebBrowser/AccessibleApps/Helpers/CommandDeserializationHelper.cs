/*
 * Turns cached JSON resources into grid set models and skips any file that fails. Each cache
 * entry's content is parsed into the DTO and then mapped. A parse error or a mapping error is
 * logged with the entry's key and gives null, and the public method drops those nulls, so one bad
 * file does not stop the others from loading.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers
{
    public static class CommandDeserializationHelper
    {
        /// <summary>
        /// Returns null instead of throwing when the JSON is malformed or lacks a field marked
        /// Required.Always (a JsonException), or when mapping raises an ArgumentException. The
        /// s3Key is used only in the log messages.
        /// </summary>
        private static AccessibleAppsGridSet DeserializeCommandFile(string serializedCommandFile, string s3Key)
        {
            try
            {
                var deserialized = JsonConvert.DeserializeObject<AccessibleAppsGridSetDto>(serializedCommandFile);
                return AccessibleAppsDeserializationMapper.Map(deserialized);
            }
            catch (System.ArgumentException e)
            {
                Logger.Instance.Error($"Accessible apps: Could not map S3 resource {s3Key} to a new {nameof(AccessibleAppsGridSet)}. Ex: {e}");
                return null;
            }
            catch (JsonException e)
            {
                Logger.Instance.Error($"Accessible apps: JavaScript command json file \"{s3Key}\" could not be deserialized. Please check it is a valid json format. Ex: {e}");
                return null;
            }
        }

        /// <summary>
        /// The output follows the dictionary's enumeration order, which ConcurrentDictionary does
        /// not guarantee. An empty cache gives an empty list, and so does a cache where every file
        /// fails.
        /// </summary>
        public static List<AccessibleAppsGridSet> DeserializeJsonFiles(ConcurrentDictionary<string, S3Resource> jsonCache)
        {
            var serializedCommandResources = new List<AccessibleAppsGridSet>();

            foreach (var jsonResource in jsonCache)
            {
                var serializedCommandFile = DeserializeCommandFile(jsonResource.Value.Content, jsonResource.Key);
                if (serializedCommandFile != null)
                {
                    serializedCommandResources.Add(serializedCommandFile);
                }
            }

            return serializedCommandResources;
        }
    }
}
