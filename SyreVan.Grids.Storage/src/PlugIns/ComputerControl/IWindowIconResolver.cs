/*
 * Declares one lookup: a file name and a RunProgramType go in, and a TextAndSymbol icon comes out.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{

    public interface IWindowIconResolver
    {
        TextAndSymbol GetIcon( string fileName, RunProgramType programType );
    }
}
