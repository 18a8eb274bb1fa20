using System.Text.RegularExpressions;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.MessageCaches;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
    /// <summary>Reads and writes the plain parts of an email: its quoted reply, its white space, its recipients and its subject.</summary>
    public static class EmailParser
    {
        private const int MaxSubjectLength = 50;

        private static readonly Regex QuoteStart = new Regex(@"^(>|On .+ wrote:\s*$|-{2,}\s*Original Message\s*-{2,})", RegexOptions.Multiline);

        /// <summary>The text before the quoted earlier message (a line starting with '&gt;', "On ... wrote:" or an original-message rule); the rest in <paramref name="quoted"/>.</summary>
        public static string RemoveQuotedText(string text, out string quoted)
        {
            quoted = null;
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var match = QuoteStart.Match(text);
            if (!match.Success)
            {
                return text;
            }
            quoted = text.Substring(match.Index);
            return text.Substring(0, match.Index).TrimEnd();
        }

        /// <summary>Runs of spaces become one space, and runs of blank lines one blank line.</summary>
        public static string CondenseWhiteSpace(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            text = Regex.Replace(text.Replace("\r\n", "\n"), @"[ \t]+", " ");
            text = Regex.Replace(text, @" ?\n ?", "\n");
            return Regex.Replace(text, @"\n{3,}", "\n\n").Trim();
        }

        /// <summary>
        /// The recipients at one level (To, Cc) after the prefix, by their contact names where known; null when there are none.
        /// With <paramref name="namesOnly"/> a recipient shows as its name, else as "name &lt;address&gt;".
        /// </summary>
        public static string ResolveRecipients(IEnumerable<MessageRecipient> recipients, MessageRecipientLevel level, string prefix,
            ContactManager contactManager, ContactCacheManager contactCacheManager, string language, bool namesOnly)
        {
            var names = (recipients ?? Enumerable.Empty<MessageRecipient>())
                .Where(r => r.Level == level && !string.IsNullOrEmpty(r.Address))
                .Select(r =>
                {
                    var name = contactManager?.Resolve(r.Address, ContactAddressType.Email, language)?.Caption ?? r.Name;
                    if (string.IsNullOrEmpty(name) || name == r.Address)
                    {
                        return r.Address;
                    }
                    return namesOnly ? name : string.Format("{0} <{1}>", name, r.Address);
                })
                .ToList();
            return names.Count == 0 ? null : (prefix ?? string.Empty) + string.Join(", ", names);
        }

        /// <summary>The subject: a reply or forward takes the original's, after the prefix (once); a new email its first line.</summary>
        public static string GetSubject(string text, Message original, string prefix)
        {
            if (original != null)
            {
                var subject = original.Subject ?? string.Empty;
                return prefix == null || subject.StartsWith(prefix.Trim(), System.StringComparison.OrdinalIgnoreCase) ? subject : prefix + subject;
            }
            var firstLine = (text ?? string.Empty).Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? string.Empty;
            return firstLine.Length > MaxSubjectLength ? firstLine.Substring(0, MaxSubjectLength).TrimEnd() + "..." : firstLine;
        }
    }
}
