/*
 * Holds the runtime state of the environment control plug-in: the shared queue of actions and, for
 * each accessory type, the currently selected accessory. Selections live in a lazily built
 * dictionary keyed by accessory type. Building it applies default accessories first and then those
 * restored from saved UIDs, so restored choices override defaults. Each selection also turns its
 * indicator on in the grid viewer. Auto-content creation and settings changes build or update that
 * dictionary. SaveState writes the queue and the selected UIDs back, reusing the saved UIDs
 * unchanged when the dictionary was never built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Grids.Input.Indicators;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public class EnvironmentControlPlugIn : PlugInBase
    {
        /// <summary>The type of the first enabled transmitter in the environment control settings.</summary>
        internal bool TryGetTransmitterType(out SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl.TransmitterType transmitterType)
        {
            // If Transmitters is null or none is enabled, transmitterType gets the enum default
            // and the method returns false.
            var transmitter = GridApp.EnvironmentControlSettings.Transmitters?.FirstOrDefault(t => t.IsEnabled);
            transmitterType = transmitter?.TransmitterType ?? default;
            return transmitter != null;
        }

        #region Fields
        /// <summary>
        /// Keyed by each AccessoryType in AccessoryActionCommandDefinition.All, with a null value
        /// for a type that has no selection. It is built on the first read of Value.
        /// </summary>
        private readonly Lazy<Dictionary<string, AccessorySettings>> _selectedAccessories;
        /// <summary>
        /// The state passed in at construction, kept so that SaveState can return its UIDs
        /// unchanged when the selections were never built.
        /// </summary>
        private readonly EnvironmentControlPlugInState _plugInState;
        #endregion

        #region Constructors
        public EnvironmentControlPlugIn(EnvironmentControlPlugInDefinition definition, GridViewer gridViewer, EnvironmentControlPlugInState plugInState)
            : base(definition, gridViewer)
        {
            Actions = new ObservableCollection<QueueItemViewModel>();
            _plugInState = plugInState;

            // Restored items are copied into a fresh collection, so a null state or a null action
            // list gives an empty queue.
            if (plugInState?.Actions != null)
                foreach (var action in plugInState.Actions)
                    Actions.Add(action);

            _selectedAccessories = new Lazy<Dictionary<string, AccessorySettings>>(() =>
            {
                // Every known accessory type starts as null, so lookups by type find a key even
                // when nothing is selected. ToDictionary throws if two definitions share an
                // AccessoryType.
                var result = AccessoryActionCommandDefinition.All.ToDictionary(s => s.AccessoryType, s => (AccessorySettings)null);

                // Defaults are applied before saved UIDs. When both exist for a type, the saved
                // one wins because SelectAccessory overwrites by type.
                foreach (var a in GridApp.AccessoriesArchive.AccessorySettings.Where(a => a.IsDefault))
                    SelectAccessory(a, result);

                if (plugInState?.SelectedAccessoryUIDs != null)
                    foreach (var uid in plugInState.SelectedAccessoryUIDs)
                    {
                        // A saved UID that is no longer in the archive is skipped, which leaves
                        // the default for that type in place.
                        var accessory = GridApp.AccessoriesArchive.AccessorySettings.FirstOrDefault(a => a.UID == uid);
                        if (accessory != null)
                            SelectAccessory(accessory, result);
                    }

                return result;
            });
        }

        /// <summary>
        /// Stores the accessory under its Type, replacing any earlier entry, and sets the new
        /// accessory's indicator to On.
        /// </summary>
        void SelectAccessory(AccessorySettings accessory, Dictionary<string, AccessorySettings> selectedAccessories)
        {
            selectedAccessories[accessory.Type] = accessory;
            GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(accessory), IndicatorStatus.On);
        }

        public void SelectAccessory(AccessorySettings accessory)
        {
            // Reading Value here builds the dictionary first, if needed, with its defaults and
            // saved selections.
            SelectAccessory(accessory, _selectedAccessories.Value);
        }

        internal static CommandDefinitionIndicatorStateKey<string> CreateIndicatorStateKey(AccessorySettings accessory)
        {
            // The key pairs the select-accessory command definition with a selector that reads a
            // command's accessory FriendlyName, and uses this accessory's FriendlyName as the
            // value to match.
            return new CommandDefinitionIndicatorStateKey<string>(SelectAccessoryAutoContentCommandDefinition.Instance, c => SelectAccessoryAutoContentCommandDefinition.GetAccessory(c.Parameters).FriendlyName, accessory.FriendlyName, accessory.AccessoryDefinition);
        }

        public AccessorySettings GetSelectedAccessory(string accessoryType)
        {
            AccessorySettings result;
            // Returns null both for a type that is not a key and for a type with no selection.
            _selectedAccessories.Value.TryGetValue(accessoryType, out result);
            return result;
        }


        #endregion

        #region Properties

        internal ObservableCollection<QueueItemViewModel> Actions { get; private set; }

        #endregion

        #region Methods

        void EnsureAccessoriesSelected()
        {
            // This runs only before the dictionary exists. Reading Value builds it, which sets
            // indicators through SelectAccessory, and the loop then sets them On again for each
            // non-null entry.
            if (!_selectedAccessories.IsValueCreated)
                foreach (var a in _selectedAccessories.Value.Values.Where(a => a != null))
                    GridViewer.SetIndicatorStatus(CreateIndicatorStateKey(a), IndicatorStatus.On);
        }

        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            EnsureAccessoriesSelected();

            // Single requires exactly one definition whose AccessoryType, prefixed with
            // "EnvironmentControl.", equals autoContentType. For example, the type
            // "EnvironmentControl.Lights" needs one definition with AccessoryType "Lights".
            return new AccessoryAutoContentSource(AccessoryActionCommandDefinition.All.Single(r => "EnvironmentControl." + r.AccessoryType == autoContentType));
        }

        protected override void OnComputerSettingsChanged()
        {
            // Existing auto-content sources are refreshed before the selections are revisited.
            foreach (AccessoryAutoContentSource accessoryAutoContentSource in _autoContentSources.Values)
                accessoryAutoContentSource.Refresh();

            foreach (var definition in AccessoryActionCommandDefinition.All)
            {
                var accessoryType = definition.AccessoryType;
                // For each accessory type, the current selection is kept if its UID is still
                // present; otherwise the first default accessory is used. First throws if
                // accessories of that type exist but none is default. A type with no accessories
                // left is set to null.
                var accessories = GridApp.AccessoriesArchive.AccessorySettings.Where(a => a.AccessoryDefinition.AccessoryType == accessoryType).ToList();
                if (accessories.Any())
                {
                    // For example, if the selected accessory was removed from the archive, no UID
                    // matches and the first IsDefault accessory of that type becomes the
                    // selection.
                    var selectedAccessory = accessories.FirstOrDefault(a => a.UID == _selectedAccessories.Value[accessoryType]?.UID)
                        ?? accessories.First(a => a.IsDefault);
                    SelectAccessory(selectedAccessory);
                }
                else
                    _selectedAccessories.Value[accessoryType] = null;
            }

            // Base handling runs only after the selections are updated.
            base.OnComputerSettingsChanged();
        }

        public override GridViewerPlugInState SaveState()
        {
            var settings = new EnvironmentControlPlugInState
            {
                Actions = Actions.ToList()
            };

            // Only non-null accessories with a non-empty UID are saved. If the dictionary was
            // never built, the originally loaded UIDs pass through, so saving does not build it or
            // set indicators.
            if (_selectedAccessories.IsValueCreated)
                settings.SelectedAccessoryUIDs = _selectedAccessories.Value.Values
                    .Where(a => !string.IsNullOrEmpty(a?.UID))
                    .Select(a => a.UID)
                    .ToList();
            else
                settings.SelectedAccessoryUIDs = _plugInState?.SelectedAccessoryUIDs;

            return settings;
        }
        #endregion
    }
}
