/*
 * Command definition for the internal.windowbyhandle indicator command, whose requirement combines
 * the IsDesktop and IsEyeGaze flags. It has one instance, created on first access through
 * Instance, and one integer parameter named handle with default 0. GetWindowHandle and
 * SetWindowHandle read and write that parameter, as an IntPtr, in a given ParameterDictionary.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    public class WindowAutoContentCommandDefinition: AutoContentIndicatorCommandDefinition
    {
        static WindowAutoContentCommandDefinition _instance;
        const string WindowHandleParameterKey = "handle";

        public override string ID => "internal.windowbyhandle";

        public static WindowAutoContentCommandDefinition Instance => _instance ?? (_instance = new WindowAutoContentCommandDefinition());

        public override CommandRequirement Requirement => CommandRequirement.IsDesktop | CommandRequirement.IsEyeGaze;

        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(WindowHandleParameterKey, 0);
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain it.
        /// </summary>
        WindowAutoContentCommandDefinition()
        {
        }

        public static IntPtr GetWindowHandle(ParameterDictionary parameters)
        {
            return (IntPtr) parameters[WindowHandleParameterKey].Value;
        }

        public static void SetWindowHandle(ParameterDictionary parameters, IntPtr value)
        {
            parameters[WindowHandleParameterKey].Value = value;
        }
    }
}
