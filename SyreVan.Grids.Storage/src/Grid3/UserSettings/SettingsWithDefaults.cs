/*
 * Base for settings that reset themselves when constructed. The constructor calls the virtual
 * SetDefaults(true), so overrides run before derived constructor bodies, and the flag lets them
 * tell construction apart from a later reset.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public abstract class SettingsWithDefaults : KeepsUnknownNodesBase
    {
        protected SettingsWithDefaults()
        {
            SetDefaults(true);
        }

        public virtual void SetDefaults(bool fromConstructor = false)
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this);
        }
    }
}
