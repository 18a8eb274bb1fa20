/*
 * Stores the commands bound to each switch, keyed by switch number and long-hold flag, plus
 * extension methods that find, create, prune and fill those entries. A switch is written out as
 * its Number and LongHold attributes only. SwitchId is a computed view that builds a fresh
 * identifier from those two values. Lookups scan the list in order and compare identifiers by
 * value, and the create paths add an item only when no match exists. When the collection is an
 * AccessibleButtonSettingsCollection, new items are AccessibleButtonSettings, which the typed
 * overloads cast back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SyreVan.Common.Extensions;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Common.Upgrade;
using SyreVan.Grids.Storage.Grid3.Common.Validation;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SwitchCommands : KeepsUnknownNodesBase, IExternalFileHierarchy
    {
        [XmlIgnore]
        public SwitchIdentifier SwitchId
        {
            get { return new SwitchIdentifier(Number, LongHold); }
            set
            {
                Number = value.Number;
                LongHold = value.LongHold;
            }
        }

        [XmlAttribute]
        public int Number { get; set; }

        [XmlAttribute]
        public bool LongHold { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(Command))]
        public CommandCollection Commands { get; set; }

        /// <summary>
        /// Ignores index. Switch 3 held long gives "switch-3-long", and a short press gives
        /// "switch-3-press".
        /// </summary>
        public string GetPathComponent(int? index)
        {
            return string.Format("switch-{0}-{1}", Number, LongHold ? "long" : "press");
        }
    }

    public class SwitchCommandsCollection : List<SwitchCommands>, IKeepsUnknownNodes
    {
        List<XElement> IKeepsUnknownNodes.UnknownElements { get; set; }

        List<XAttribute> IKeepsUnknownNodes.UnknownAttributes { get; set; }
    }

    public class AccessibleButtonSettingsCollection : SwitchCommandsCollection
    {
    }

    public static class SwitchCommandsExtensions
    {
        public static AccessibleButtonSettings GetById(this AccessibleButtonSettingsCollection collection, int number, bool longHold = false)
        {
            // The as cast returns null when no item matches or when the match is a plain
            // SwitchCommands.
            return collection.GetById(new SwitchIdentifier { Number = number, LongHold = longHold }) as AccessibleButtonSettings;
        }

        public static SwitchCommands GetById(this SwitchCommandsCollection collection, SwitchIdentifier switchId)
        {
            return collection.FirstOrDefault(s => s.SwitchId.Equals(switchId));
        }

        public static AccessibleButtonSettings GetOrCreateById(this AccessibleButtonSettingsCollection collection, int number, bool longHold = false)
        {
            return collection.GetOrCreateById(new SwitchIdentifier { Number = number, LongHold = longHold }) as AccessibleButtonSettings;
        }

        public static SwitchCommands GetOrCreateById(this SwitchCommandsCollection collection, SwitchIdentifier switchId)
        {
            // If duplicates exist, the first match is returned; if there is no match, a new item
            // is appended.
            return collection.FirstOrDefault(s => s.SwitchId.Equals(switchId)) ?? collection.AddNewItem(switchId);
        }

        public static SwitchCommands AddNewItem(this SwitchCommandsCollection collection, SwitchIdentifier switchId)
        {
            // The collection's runtime type decides the item type. No duplicate check is made
            // here; GetOrCreateById does that before calling.
            var item = collection is AccessibleButtonSettingsCollection ? new AccessibleButtonSettings() : new SwitchCommands();
            item.SwitchId = switchId;
            collection.Add(item);
            return item;
        }

        public static void RemoveEmptyItems(this SwitchCommandsCollection collection)
        {
            // ToList takes a snapshot first, because removing from the list while the lazy Where
            // query walks it would throw. Items whose Commands is null or empty are removed.
            foreach (SwitchCommands command in collection.Where(s => s.Commands == null || !s.Commands.Any()).ToList())
                collection.Remove(command);
        }

        public static bool HasCommands(this SwitchCommandsCollection collection)
        {
            // Null items and null Commands count as having no commands, and comparing to true
            // turns a null result into false.
            return collection.Any(s => s?.Commands?.Any() == true);
        }

        public static void SetCommands(this AccessibleButtonSettingsCollection collection, int number, IEnumerable<Command> commands, string newAudioDescription = null)
        {
            // Uses the short-press entry for this number, because longHold defaults to false.
            var item = collection.GetOrCreateById(number);
            item.Commands = new CommandCollection(commands);
            item.IsDisabled = false;
            // A null description keeps the existing one, while an empty string replaces it.
            if (newAudioDescription != null)
                item.AudioDescription = newAudioDescription;
        }

        public static void SetCustomCommandsBackup(this AccessibleButtonSettingsCollection collection, int number, IEnumerable<Command> commands)
        {
            var item = collection.GetOrCreateById(number);
            item.CustomCommandsBackup = new CommandCollection(commands);
        }
    }
}
