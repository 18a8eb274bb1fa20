using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Translation;

namespace SyreVan
{
    /// <summary>Names for items that must differ from their siblings' names (grid sets, users, files, styles).</summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// The name itself when no item has it (and it names no copy), else the name with the
        /// lowest number " (2)", " (3)"... that no item has. Names compare ignoring case.
        /// </summary>
        public static string GetUniqueItemName(this string name, bool isCopy, IEnumerable<string> existingNames)
        {
            var names = new HashSet<string>(existingNames.Where(n => n != null), StringComparer.OrdinalIgnoreCase);
            string baseName = isCopy ? string.Format(StringTranslator.T("{0} - Copy", "Names"), name) : name;
            if (!names.Contains(baseName))
                return baseName;

            for (int number = 2; ; number++)
            {
                string candidate = baseName + " (" + number + ")";
                if (!names.Contains(candidate))
                    return candidate;
            }
        }

        public static string GetUniqueItemName<T>(this string name, bool isCopy, IEnumerable<T> existingItems, Func<T, string> getName)
        {
            return GetUniqueItemName(name, isCopy, existingItems.Select(getName));
        }

        public static bool IsItemNameInUse(string name, IEnumerable<string> existingNames)
        {
            return existingNames.Contains(name, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks a name typed for a new or renamed item of the given kind: not empty (unless
        /// allowed), no characters a file name can't hold, and not in use.
        /// </summary>
        public static bool ValidateName(string name, string entityName, bool allowEmpty, IEnumerable<string> existingNames, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrWhiteSpace(name))
            {
                if (allowEmpty)
                    return true;
                errorMessage = string.Format(StringTranslator.T("Please enter a name for the {0}.", "Names"), entityName);
                return false;
            }
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errorMessage = string.Format(StringTranslator.T("The {0} name contains characters that cannot be used.", "Names"), entityName);
                return false;
            }
            if (IsItemNameInUse(name.Trim(), existingNames))
            {
                errorMessage = string.Format(StringTranslator.T("A {0} with this name already exists.", "Names"), entityName);
                return false;
            }
            return true;
        }
    }
}
