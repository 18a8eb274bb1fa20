/*
 * Describes one kind of switch adapter: its type, display name, switch count and whether it has
 * directional input. It also provides the catalogue of every switch identifier up to the maximum
 * count.
 */
using System.Linq;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Services;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class SwitchAdapter
    {
        public const int MaxSwitchCount = 16;

        /// <summary>
        /// Builds 32 identifiers, numbers 1 to 16 with false and then 1 to 16 with true. A new
        /// sequence is built on every read.
        /// </summary>
        public static IEnumerable<SwitchIdentifier> AllSwitchIdentifiers =>
            Enumerable.Range(1, MaxSwitchCount).ToList().Select(i => new SwitchIdentifier(i, false)).Concat(
                Enumerable.Range(1, MaxSwitchCount).ToList().Select(i => new SwitchIdentifier(i, true)));

        public string Name { get; private set; }

        public SwitchAdapterType Type { get; private set; }

        public int SwitchCount { get; private set; }

        public bool HasDirectionalInput { get; private set; }

        public bool RequiresKeyboardMappings => Type == SwitchAdapterType.Keyboard;

        public SwitchAdapter(SwitchAdapterType type, int switchCount, bool hasDirectionalInput)
        {
            // The enum member name is the lookup key for the known-hardware service, and the
            // translated enum text is passed as the third argument. The service comes from the
            // global container, so it must be registered before any adapter is constructed.
            var name = System.Enum.GetName(typeof(SwitchAdapterType), type);
            var knownHardware = ServiceContainer.GlobalInstance.GetService<IKnownHardware>();
            Name = knownHardware.Get(name, KnownHardwareType.Switch, EnumTranslator.GetTranslation(type, null));

            Type = type;
            SwitchCount = switchCount;
            HasDirectionalInput = hasDirectionalInput;
        }
    }
}
