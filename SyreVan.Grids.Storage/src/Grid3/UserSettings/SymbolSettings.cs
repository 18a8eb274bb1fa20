/*
 * Holds symbol options. The constructor applies the DefaultValue attributes through the helper, so
 * Censored starts true; the other properties have no attribute here.
 */
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SymbolSettings : KeepsUnknownNodesBase
    {
        public bool PredictSymbolsOnly { get; set; }

        [DefaultValue(true)]
        public bool Censored { get; set; }

        public SkinTone SkinTone { get; set; }

        public bool SymojiSoundsMuted { get; set; }

        public SymbolSettings()
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this);
        }
    }
}
