/*
 * Defines the shared drag command, which presses and holds a mouse button at once and releases it
 * on a second activation. Unlike the dwell commands, it derives from IndicatorCommandDefinition
 * and declares its own "button" parameter, which defaults to the left button. The static GetButton
 * and SetButton read and write that entry in a ParameterDictionary.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class MouseDragClickCommandDefinition : IndicatorCommandDefinition
    {
        private static MouseDragClickCommandDefinition _instance;
        /// <summary>
        /// This has the same text as the key in MouseDwellClickCommandDefinitionBase but is a
        /// separate private constant, so changing one does not change the other.
        /// </summary>
        private const string ButtonParameterKey = "button";

        /// <summary>
        /// Built on the first read and returned on every later read.
        /// </summary>
        public static MouseDragClickCommandDefinition Instance => _instance ?? (_instance = new MouseDragClickCommandDefinition());

        public override string ID => "ComputerControl.MouseDragClick";

        public override string DisplayName => SyreVan.Translation.StringTranslator.T("Drag", "Computer Control");

        public override string DisplayShortDescription => SyreVan.Translation.StringTranslator.T("Immediately click and hold a mouse button.", "Computer Control Short Descriptions");

        public override string DisplayDescription => SyreVan.Translation.StringTranslator.T("Immediately click and hold a mouse button. Activating this command a second time will release the mouse button.", "Computer Control Descriptions");

        public override string DisplayIndicatorDescription => SyreVan.Translation.StringTranslator.T("Change colour when selected.", "Computer Control Short Descriptions");


        public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;

        public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;

        /// <summary>
        /// Returns non-blocking single activation for any parameters, the same type the dwell
        /// commands use.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        public static MouseButton GetButton(ParameterDictionary parameters)
        {
            // Unboxes the stored Value, so the entry must hold a MouseButton, and a null Value
            // throws NullReferenceException.
            return (MouseButton)parameters[ButtonParameterKey].Value;
        }

        public static void SetButton(ParameterDictionary parameters, MouseButton value)
        {
            parameters[ButtonParameterKey].Value = value;
        }
        /// <summary>
        /// Declared through IndicatorParameterDefinitions rather than ParameterDefinitions. It is
        /// sealed, so no subclass can change this parameter list.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<MouseButton>(ButtonParameterKey, MouseButton.Left);
            }
        }

        /// <summary>
        /// Drag icons for left, middle and right come first, then the plain button icons. The
        /// language argument is not used.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "mouse-drag.wmf";
            yield return "mouse-middle-drag.wmf";
            yield return "mouse-right-drag.wmf";

            yield return "mouse_left.wmf";
            yield return "mouse_middle.wmf";
            yield return "mouse_right.wmf";
        }

        private MouseDragClickCommandDefinition()
        {
        }
    }
}
