/*
 * Stand-in for the operating system's shell, which gives the icon of a program or store app to run.
 * No icons can be read here: a program is shown by its name, without a picture.
 */
using System.IO;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public class WindowIconResolver : IWindowIconResolver
    {
        public TextAndSymbol GetIcon( string fileName, RunProgramType programType )
        {
            return new TextAndSymbol( Path.GetFileNameWithoutExtension( ( fileName ?? string.Empty ).Replace( '\\', '/' ) ), null );
        }
    }
}
