/*
 * Holds the environment control plug-in's identifiers and a lazily built lookup from each
 * accessory action command to the auto-content cell definition that lists accessories of that
 * kind. Every command ID is the plug-in ID, a dot and a name, so SendQueueCommandId becomes
 * "EnvironmentControl.SendQueue"; these are compile-time constants visible only inside the
 * assembly. The lookup is filled from AccessoryActionCommandDefinition.All on its first read and
 * kept in a static field, so its texts are translated once, when it is built, and reused on every
 * later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Palettes;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    ///     This class contains values which can be used to refer to assembly contents.  Most are cell types and command IDs used to assist plug-in development.
    /// </summary>
    public static class EnvironmentControlConstants
    {
        /// <summary>
        ///     The ID of the assembly, <c>"EnvironmentControl"</c>.
        /// </summary>
        public const string EnvironmentControlPlugInID = "EnvironmentControl";

        /// <summary>
        ///     The ID of the "Environment Control" <see cref="LiveCell"/> type, <c>"EnvironmentControl"</c>.
        /// </summary>
        public const string EnvironmentControlLiveCellID = "EnvironmentControl";


        /// <summary>
        /// Transmitter command IDs; a command definition reports one of these as its ID, so
        /// changing a value changes that command's ID, e.g. BjTransmitterCommandId is
        /// "EnvironmentControl.BjTransmitter".
        /// </summary>
        internal const string BjTransmitterCommandId = EnvironmentControlPlugInID + ".BjTransmitter";
        internal const string EasyWaveTransmitterCommandId = EnvironmentControlPlugInID + ".EasyWaveTransmitter";
        internal const string EvoAssistTransmitterCommandId = EnvironmentControlPlugInID + ".EvoAssistTransmitter";
        internal const string LearnableTransmitterCommandId = EnvironmentControlPlugInID + ".LearnableTransmitter";
        internal const string GewaMemoryTransmitterCommandId = EnvironmentControlPlugInID + ".GewaMemoryTransmitter";

        /// <summary>
        /// Accessory, Z-Wave, selection and queue command IDs follow the same pattern;
        /// ZWaveCommandDefinition returns ZWaveCommandId, "EnvironmentControl.ZWave", as its ID.
        /// </summary>
        internal const string AudioAccessoryCommandId = EnvironmentControlPlugInID + ".AudioAccessory";
        internal const string BedAccessoryCommandId = EnvironmentControlPlugInID + ".BedAccessory";
        internal const string ChairAccessoryCommandId = EnvironmentControlPlugInID + ".ChairAccessory";
        internal const string CurtainAccessoryCommandId = EnvironmentControlPlugInID + ".CurtainAccessory";
        internal const string BlindAccessoryCommandId = EnvironmentControlPlugInID + ".BlindAccessory";
        internal const string DoorAccessoryCommandId = EnvironmentControlPlugInID + ".DoorAccessory";
        internal const string WindowAccessoryCommandId = EnvironmentControlPlugInID + ".WindowAccessory";
        internal const string DvdAccessoryCommandId = EnvironmentControlPlugInID + ".DvdAccessory";
        internal const string IntercomAccessoryCommandId = EnvironmentControlPlugInID + ".IntercomAccessory";
        internal const string LightSwitchAccessoryCommandId = EnvironmentControlPlugInID + ".LightSwitchAccessory";
        internal const string SetTopBoxAccessoryCommandId = EnvironmentControlPlugInID + ".SetTopBoxAccessory";
        internal const string SocketAccessoryCommandId = EnvironmentControlPlugInID + ".SocketAccessory";
        internal const string TelephoneAccessoryCommandId = EnvironmentControlPlugInID + ".TelephoneAccessory";
        internal const string TelevisionAccessoryCommandId = EnvironmentControlPlugInID + ".TelevisionAccessory";
        internal const string AlarmAccessoryCommandId = EnvironmentControlPlugInID + ".AlarmAccessory";
        internal const string RelayAccessoryCommandId = EnvironmentControlPlugInID + ".RelayAccessory";
        internal const string ZWaveCommandId = EnvironmentControlPlugInID + ".ZWave";
        internal const string SelectAccessoryByIdCommandId = EnvironmentControlPlugInID + ".SelectAccessoryById";
        internal const string ClearCommandId = EnvironmentControlPlugInID + ".Clear";
        internal const string DeleteActionCommandId = EnvironmentControlPlugInID + ".DeleteAction";
        internal const string SendQueueCommandId = EnvironmentControlPlugInID + ".SendQueue";
        internal const string AddContactCommandId = EnvironmentControlPlugInID + ".AddContact";

        /// <summary>
        /// Backing field for the lookup below; it stays null until the first read builds it.
        /// </summary>
        private static Dictionary<AccessoryActionCommandDefinition, AutoContentInfoDefinitionBase> _accessoryAutoContentInfos;
        public static Dictionary<AccessoryActionCommandDefinition, AutoContentInfoDefinitionBase> AccessoryAutoContentInfos
        {
            get
            {
                // Built only on the first read; every later read returns the same dictionary
                // instance, so the contents of AccessoryActionCommandDefinition.All are read only
                // at that moment.
                if (_accessoryAutoContentInfos == null)
                {
                    // Keys are the accessory definitions themselves, so ToDictionary needs each
                    // one to appear once in All. Each value's ID is the live cell ID, a dot and
                    // x.AccessoryType; the same translated sentence fills both description
                    // arguments; the selection text uses the display name in lower case; the
                    // symbol ID comes from casting the accessory's Symbol to LibrarySymbol, so
                    // every accessory needs a library symbol; and the more-accessories command is
                    // looked up per accessory in MoreAccessoriesCommandDefinition.Instances.
                    _accessoryAutoContentInfos = AccessoryActionCommandDefinition.All.ToDictionary(x => x, x => AutoContentInfoDefinitionBase.CreateBasic(EnvironmentControlLiveCellID + "." + x.AccessoryType, x.AutoContentName, string.Format(StringTranslator.T("Displays {0} accessories configured in this device's settings.", "Auto Content Cell Types"), x.DisplayName), string.Format(StringTranslator.T("Displays {0} accessories configured in this device's settings.", "Auto Content Cell Types"), x.DisplayName), string.Format(StringTranslator.T("Selects this {0} for environment control.", "Auto Content Cell Types"), x.DisplayName.ToLower()), ((LibrarySymbol)x.Symbol).SymbolReference.SymbolId, CommandCategories.AccessorySelectionEnvironmentControl, MoreAccessoriesCommandDefinition.Instances[x]));
                }
                return _accessoryAutoContentInfos;
            }
        }
    }
}
