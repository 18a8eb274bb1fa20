/*
 * Plain record of one navigation history entry: grid name, owning grid set and a mutable
 * self-closing flag.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
    public class NavigationState
    {
        #region Public Properties

        public string GridName { get; set; }
        public string GridSetName { get; set; }
        public bool IsSelfClosing { get; set; }

        #endregion

        #region Public API

        public NavigationState() { }
        public NavigationState(string gridName, string gridSetName)
        {
            GridName = gridName;
            GridSetName = gridSetName;
        }

        /// <summary>
        /// Formats as "set - grid (flag)", for example "Main - Home (False)".
        /// </summary>
        public override string ToString()
        {
            return $"{GridSetName} - {GridName} ({IsSelfClosing})";
        }

        #endregion
    }
}
