/*
 * Holds the second-screen options. The constructor, not default attributes, turns it on and makes
 * it use the grid set's symbol choice.
 */
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SecondScreenSettings : KeepsUnknownNodesBase
    {
        public SecondScreenSettings()
        {
            TurnOn = true;
            UseSymbols = SecondScreenUseSymbols.SameAsGridSet;
        }

        public bool TurnOn { get; set; }

        public SecondScreenUseSymbols UseSymbols { get; set; }
    }
}
