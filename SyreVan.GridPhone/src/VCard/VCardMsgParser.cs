/*
 * Turns BEGIN/END text back into the VCardMsg tree and searches it. Parse reads top-level blocks
 * one after another and hands the shared StringReader to the recursive ParseVCard. ParseVCard
 * consumes lines up to its own END, so the caller resumes right after it. Any parse failure is
 * logged and yields an empty sequence rather than an exception, which also discards blocks parsed
 * before the failure. Find walks a parsed tree depth-first to pull out one property value or a
 * node's joined property text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.VCard
{
    public static class VCardMsgParser
    {
        private const string _beginRegEx = @"BEGIN:(?<id>.+)";
        private const string _endRegEx = @"END:(?<id>.+)";

        public static IEnumerable<VCardMsg> Parse(string text)
        {
            try
            {
                string? line = null;
                var vCards = new List<VCardMsg>();
                StringReader reader = new StringReader(text);
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    string? id = _beginRegEx.RegexMatchOrNull(line)?.GetGroupValue("id");
                    // Every other top-level line must open a block; a stray line between blocks
                    // throws and so empties the whole result.
                    if (id == null)
                        throw new FormatException($"No BEGIN found at start of vCard text to parse - {line}");
                    vCards.Add(ParseVCard(id, reader));
                }
                return vCards;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to parse vCard - {ex}");
                return Enumerable.Empty<VCardMsg>();
            }
        }

        private static VCardMsg ParseVCard(string vCardId, StringReader reader)
        {
            string? line = null;
            var children = new List<VCardMsg>();
            var properties = new List<string>();
            var knownProperties = new Dictionary<string, string>();

            while ((line = reader.ReadLine()) != null)
            {
                //Child property
                var childId = _beginRegEx.RegexMatchOrNull(line)?.GetGroupValue("id");
                if (childId != null)
                {
                    // The child reads through its own END, so a nested block with the same id as
                    // this one closes itself first.
                    children.Add(ParseVCard(childId, reader));
                    continue;
                }

                //End property
                var endId = _endRegEx.RegexMatchOrNull(line)?.GetGroupValue("id");
                // An END for a different id is not treated as an error; it falls through and is
                // kept as an ordinary property line.
                if (endId == vCardId)
                {
                    return new VCardMsg(vCardId, children, properties.ToArray());
                }

                //Generic property
                properties.Add(line);
            }

            // Reaching the end of the text without the matching END throws, which Parse turns into
            // an empty result.
            throw new FormatException($"Failed to parse vcard {vCardId}, reached end of document");
        }

        /// <summary>
        /// Checks the node itself first, then each child in order, returning the first non-null hit
        /// or null if nothing matches.
        /// </summary>
        public static string? Find(this VCardMsg msg, string id, string? name = null)
        {
            if (msg.Id == id)
            {
                if (name == null)
                {
                    // With no name, the property lines are the node's text: one line each.
                    return String.Join(Environment.NewLine, msg.Properties);
                }

                // Only lines with exactly one colon are considered, so a value that itself
                // contains a colon is never returned, and the first line whose key equals name
                // wins. If this node has the id but no such line, null is returned without
                // searching its children.
                return msg.Properties
                    .Select(p => p.Split(':'))
                    .Where(p => p.Count() == 2)
                    .Where(p => p[0] == name)
                    .FirstOrDefault()?[1];
            }

            return msg.Children
                .Select(c => c.Find(id, name))
                .Where(value => value != null)
                .FirstOrDefault();
        }
    }


}
