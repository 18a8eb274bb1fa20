/*
 * Maps the Grid 2 "keyboard.select" command to "ComputerControl.SetKeyboard" and copies parameters
 * by position through the inherited SimpleCommandConverter logic. ConvertIdBack returns null, so
 * nothing is converted back.
 */
using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    class SetKeyboardLanguageCommandConverter : SimpleCommandConverter
    {
        /// <summary>
        /// Returns the same id whatever input id it is given.
        /// </summary>
        protected override string ConvertId(string g2CommandId)
        {
            return "ComputerControl.SetKeyboard"; 
        }

        protected override string ConvertIdBack(string g3CommandId)
        {
            return null;
        }

        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "keyboard.select";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "ComputerControl.SetKeyboard";
            }
        }
    }
}
