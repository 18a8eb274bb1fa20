/*
 * Identifies a switch by its number and long-hold flag, with value equality. Separate instances
 * holding the same values match in lookups and as dictionary keys.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class SwitchIdentifier : KeepsUnknownNodesBase
    {
        /// <summary>
        /// Both properties are settable, so an identifier must not be changed while it is a
        /// dictionary key, or its hash will no longer match.
        /// </summary>
        public int Number { get; set; }

        public bool LongHold { get; set; }

        public SwitchIdentifier(int number, bool longHold = false)
        {
            Number = number;
            LongHold = longHold;
        }

        public SwitchIdentifier()
        {
            // required for Xml Serialization
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap instead of throwing on overflow. Number 2
            // gives 794, XOR the bool hash (0 or 1), so 794 for a short press and 795 for a long
            // hold.
            unchecked
            {
                return (Number * 397) ^ LongHold.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            var that = obj as SwitchIdentifier;
            if (that == null)
                return false;
            return this.Number == that.Number && this.LongHold == that.LongHold;
        }

        public static bool AreEqual(SwitchIdentifier objA, SwitchIdentifier objB, bool ignoreLongHold = false)
        {
            // Two nulls count as equal. With ignoreLongHold set, only Number is compared, so
            // switch 4 short and switch 4 long match.
            if (objA == null)
                return objB == null;
            if (objB == null)
                return false;
            return ignoreLongHold ? objA.Number == objB.Number : objA.Equals(objB);
        }

        public override string ToString() => $"SwitchIdentifier({Number}, {LongHold})";
    }
}
