/*
 * Provides a singleton with no members and a private constructor. The dwell commands return its
 * one instance as their IndicatorGroup, so they all share it.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    internal class SelectMouseClickOnDwellIndicatorGroup
    {
        private static SelectMouseClickOnDwellIndicatorGroup _instance;

        public static SelectMouseClickOnDwellIndicatorGroup Instance => _instance ?? (_instance = new SelectMouseClickOnDwellIndicatorGroup());

        private SelectMouseClickOnDwellIndicatorGroup()
        {
        }
    }
}
