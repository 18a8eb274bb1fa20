/*
 * Adds a mouse-button parameter to the dwell toggle commands that click or drag. The parameter is
 * keyed "button" with Left as the default. Static GetButton and SetButton read and write it.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public abstract class MouseDwellClickCommandDefinitionBase : MouseDwellCommandDefinitionBase
    {
        private const string ButtonParameterKey = "button";

        public static MouseButton GetButton(ParameterDictionary parameters)
        {
            // Unboxes Value, so the entry must hold a MouseButton.
            return (MouseButton)parameters[ButtonParameterKey].Value;
        }

        public static void SetButton(ParameterDictionary parameters, MouseButton value)
        {
            parameters[ButtonParameterKey].Value = value;
        }

        /// <summary>
        /// Sealed, so every subclass gets exactly this one parameter.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> ToggleParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<MouseButton>(ButtonParameterKey, MouseButton.Left);
            }
        }
    }
}
