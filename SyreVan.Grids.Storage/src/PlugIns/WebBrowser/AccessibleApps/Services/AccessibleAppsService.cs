using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public class AccessibleAppsService : IAccessibleAppsService
    {
        private readonly IAccessibleAppsResourceCache _resourceCache;

        public AccessibleAppsService(IAccessibleAppsResourceCache cache)
        {
            _resourceCache = cache;
        }

        public IReadOnlyCollection<AccessibleAppsGridSet> GetCommandResources()
        {
            return _resourceCache.GetJsonCache();
        }

        public IEnumerable<JavaScriptResource> GetJavaScriptResources(Uri uri)
        {
            var commandResources = GetCommandResources();
            foreach (var commandResource in commandResources)
            {
                var matched = commandResource.HostOnlyUris
                    .Any(hostOnlyUri => Uri.Compare(uri, hostOnlyUri, UriComponents.Host, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
                if (matched == false)
                {
                    continue;
                }

                // The script is looked up by the grid set's JavaScriptKey. When that key is
                // missing, a warning is logged and the grid set yields nothing.
                if (_resourceCache.GetJavaScriptCache().TryGetValue(commandResource.JavaScriptKey, out var javaScriptResource))
                {
                    yield return new JavaScriptResource(javaScriptResource.Content, $"grid://grid/{commandResource.Id}");
                }
                else
                {
                    Logger.Instance.Warn($"Failed to get javascript resource with key {commandResource.JavaScriptKey}");
                }
            }
        }
    }
}
