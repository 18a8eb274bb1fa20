using System;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers
{
    public static class AccessibleAppsCommandConversionHelper
    {
        /// <summary>
        /// Will convert a command type id to the javascript form that is required to execute the command
        /// </summary>
        public static string ConvertGridCommandToExecutableScript(string commandId)
        {
            var jsCompliantName = commandId.Replace(" ", "_").Replace("-", "_").Replace('/', '.');
            return $"GridCommands.{jsCompliantName}()";
        }

        /// <summary>
        /// Will convert a hotspot command type id/action type to the javascript form that is required to execute the command
        /// </summary>
        public static string ConvertHotSpotCommandToExecutableScript(string commandId, string action)
        {
            var jsCompliantName = commandId.Replace(" ", "_").Replace("-", "_").Replace('/', '.');
            return $"GridHotSpots.{jsCompliantName}.{action}";
        }
    }
}
