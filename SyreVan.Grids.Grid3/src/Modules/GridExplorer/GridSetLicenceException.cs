/*
 * Exception type that carries the message for a gridset licence check that fails.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    public class GridSetLicenceException : Exception
    {
        public GridSetLicenceException(string message) : base(message)
        {
        }
    }

}
