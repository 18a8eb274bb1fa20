/*
 * Extracts a fixed set of contact and call-log fields from vCard property lines by matching each
 * line against three regular expressions. The named groups in each pattern double as the keys of
 * the result. ParseKnownProperties runs every line through every pattern and merges the captured
 * groups into one dictionary.
 */
using SyreVan.GridPhone.Utils;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SyreVan.GridPhone.VCard
{
    public class KnownProperty
    {
        public const string NameId = "name";
        public const string TypeId = "type";
        public const string NumberId = "number";
        public const string TimeStampId = "timestamp";

        private const string _nameRegEx = @"FN:(?<name>.+)";
        /// <summary>
        /// For "TEL;TYPE=CELL:123" the groups give type "CELL" and number "123".
        /// </summary>
        private const string _numberRegEx = @"TEL(?:;TYPE=(?<type>.+))?:(?<number>.+)";
        private const string _callLogRegEx = @"X-IRMC-CALL-DATETIME;(?:TYPE=)?(?<type>.+):(?<timestamp>.+)";

        /// <summary>
        /// A fresh set of instances is built on each enumeration, and each entry's ids must equal
        /// group names in its pattern so GetGroupValue can find them.
        /// </summary>
        public static IEnumerable<KnownProperty> All
        {
            get
            {
                yield return new KnownProperty(_nameRegEx, NameId);
                yield return new KnownProperty(_numberRegEx, TypeId, NumberId);
                yield return new KnownProperty(_callLogRegEx, TypeId, TimeStampId);
            }
        }

        public string Regex { get; }
        public IEnumerable<string> Ids { get; }
        private KnownProperty(string regex, params string[] ids)
        {
            Regex = regex;
            Ids = ids;
        }

        public static Dictionary<string, string> ParseKnownProperties(string[] properties)
        {
            var knownProperties = new Dictionary<string, string>();
            foreach(var property in properties)
            {
                foreach(var knownProperty in All)
                {
                    var match = knownProperty.Regex.RegexMatchOrNull(property);
                    if(match != null)
                    {
                        foreach(var id in knownProperty.Ids)
                        {
                            // Keys are shared across patterns, so a later match overwrites an
                            // earlier value; TEL lines and call-log lines both set "type", and the
                            // last matching line in the input wins.
                            knownProperties[id] = match.GetGroupValue(id);
                        }
                    }
                }
            }
            return knownProperties;
        }
    }
}
