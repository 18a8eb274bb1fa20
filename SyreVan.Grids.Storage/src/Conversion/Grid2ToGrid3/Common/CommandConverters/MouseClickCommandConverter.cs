/*
 * Converts the Grid 2 left-click, right-click, double-click and drag mouse commands into Grid 3
 * computer-control mouse commands. Each case creates one command from the matching definition's ID
 * and sets its mouse button. Right-click is the only case that uses the right button, and it
 * shares the ordinary click definition with left-click. No Grid 2 parameters are read, and
 * converting back yields nothing.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    internal partial class MouseClickCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "mouse.leftclick";
                yield return "mouse.rightclick";
                yield return "mouse.doubleclick";
                yield return "mouse.drag";
            }
        }

        /// <summary>
        /// Three Grid 3 IDs cover four Grid 2 IDs because left-click and right-click both map to
        /// the same click definition.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return PlugIns.ComputerControl.MouseClickCommandDefinition.Instance.ID;
                yield return PlugIns.ComputerControl.MouseDoubleClickCommandDefinition.Instance.ID;
                yield return PlugIns.ComputerControl.MouseDragClickCommandDefinition.Instance.ID;
            }
        }
    }

    internal partial class MouseClickCommandConverter
    {
        /// <summary>
        /// Exactly one command is yielded for each recognised ID. An unrecognised ID throws
        /// NotImplementedException, but only once the caller enumerates the result.
        /// </summary>
        protected override IEnumerable<Grid3.Common.Command> OnConvert(Command g2Command, CommandConversionContext context)
        {
            switch (g2Command.Id)
            {
                case "mouse.leftclick":
                    Grid3.Common.Command mouseClickCommand = Grid3.Common.Command.FromCommandID(PlugIns.ComputerControl.MouseClickCommandDefinition.Instance.ID);

                    PlugIns.ComputerControl.MouseClickCommandDefinitionBase.SetButton(mouseClickCommand.Parameters, PlugIns.ComputerControl.MouseButton.Left);

                    yield return mouseClickCommand;

                    break;
                // Double-click and drag are always set to the left button.
                case "mouse.doubleclick":
                    Grid3.Common.Command doubleClickCommand = Grid3.Common.Command.FromCommandID(PlugIns.ComputerControl.MouseDoubleClickCommandDefinition.Instance.ID);

                    PlugIns.ComputerControl.MouseClickCommandDefinitionBase.SetButton(doubleClickCommand.Parameters, PlugIns.ComputerControl.MouseButton.Left);

                    yield return doubleClickCommand;

                    break;
                case "mouse.drag":
                    Grid3.Common.Command dragClickCommand = Grid3.Common.Command.FromCommandID(PlugIns.ComputerControl.MouseDragClickCommandDefinition.Instance.ID);

                    PlugIns.ComputerControl.MouseClickCommandDefinitionBase.SetButton(dragClickCommand.Parameters, PlugIns.ComputerControl.MouseButton.Left);

                    yield return dragClickCommand;

                    break;
                // Right-click differs from left-click only in its button parameter.
                case "mouse.rightclick":
                    Grid3.Common.Command mouseRightClickCommand = Grid3.Common.Command.FromCommandID(PlugIns.ComputerControl.MouseClickCommandDefinition.Instance.ID);

                    PlugIns.ComputerControl.MouseClickCommandDefinitionBase.SetButton(mouseRightClickCommand.Parameters, PlugIns.ComputerControl.MouseButton.Right);

                    yield return mouseRightClickCommand;

                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }

    internal partial class MouseClickCommandConverter
    {
        /// <summary>
        /// Converting back yields an empty sequence.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
