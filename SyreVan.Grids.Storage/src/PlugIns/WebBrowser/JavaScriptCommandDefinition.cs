/*
 * Abstract base for web browser commands that carry one string parameter, a command id.
 * GetExecutingScript reads that id and passes it to AccessibleAppsCommandConversionHelper to get
 * the script text. ParameterDefinitions is sealed, so subclasses cannot add parameters, and they
 * are auto repeat commands unless they override that.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public abstract class JavaScriptCommandDefinition : WebBrowserCommandDefinition
    {
        private const string CommandIdParameterKey = "commandid";

        public override bool IsValidAutoRepeatCommand => true;

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The default is the empty string; what an empty id turns into is up to the
                // conversion helper.
                yield return new StringParameterDefinition(CommandIdParameterKey, string.Empty);
            }
        }

        public static string GetCommandId(ParameterDictionary parameters)
        {
            return (string)parameters[CommandIdParameterKey].Value;
        }

        public static void SetCommandId(ParameterDictionary parameters, string value)
        {
            parameters[CommandIdParameterKey].Value = value;
        }

        public static string GetExecutingScript(ParameterDictionary parameters)
        {
            // The result depends only on the stored command id, so SetCommandId must be called
            // before this to get anything other than the default's conversion.
            return AccessibleAppsCommandConversionHelper.ConvertGridCommandToExecutableScript(GetCommandId(parameters));
        }

        /// <summary>
        /// Protected, so only subclasses can create instances.
        /// </summary>
        protected JavaScriptCommandDefinition()
        {
        }
    }
}
