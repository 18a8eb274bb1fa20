/*
 * Holds the grid set's styles and keeps their keys unique. Built-in keys are five fixed names plus
 * one per command category; styles a user creates get generated keys of the form "style N".
 * Category keys come from walking up the category tree, so subcategories coloured like their
 * parent share the parent's key. Display names for built-in keys come from StringTranslator in the
 * Styles context.
 */
using System.Linq;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Styles
{
    public class GridSetStyleCollection : SerializableObservableCollection<GridSetStyle>
    {
        public const string DefaultStyleKey = "Default";
        public const string WorkspaceStyleKey = "Workspace";
        public const string VocabStyleKey = "Vocab cell";
        public const string AutoContentStyleKey = "Auto content";
        public const string KeyboardStyleKey = "Keyboard key";

        private const string CategoryStyleSuffix = " category style";
        private const string UserStylePrefix = "style ";

        protected override void InsertItem(int index, GridSetStyle item)
        {
            // A missing key is written onto the item itself before the uniqueness check, so a
            // keyless style cannot collide.
            if (item.Key == null)
            {
                item.Key = GetNextAvailableStyleKey();
            }
            // A duplicate key throws rather than replacing the existing style; the check scans the
            // whole collection on every insert.
            if (this.Any(s => s.Key == item.Key))
            {
                throw new InvalidOperationException("A style already exists with the same key.");
            }
            base.InsertItem(index, item);
        }

        public string GetNextAvailableStyleKey()
        {
            // Returns the first free number, not the highest plus one: with "style 1" and "style
            // 3" present, the result is "style 2".
            Func<int, string> createKey = index => UserStylePrefix + index;
            int index = 1;
            string key = createKey(index);
            while (this.Any(s => s.Key == key))
            {
                index++;
                key = createKey(index);
            }
            return key;
        }

        public static string GetCategoryStyleKey(CommandCategory category)
        {
            // Stops at the root or at the first ancestor with a different colour; a child coloured
            // like its parent yields the parent's ID plus the category suffix.
            while (category.Parent != null && category.DefaultColour == category.Parent.DefaultColour)
            {
                category = category.Parent;
            }
            return category.ID + CategoryStyleSuffix;
        }

        public static bool IsBuiltInStyleKey(string key)
        {
            return key != null
                   && (key == DefaultStyleKey
                       || key == WorkspaceStyleKey
                       || key == AutoContentStyleKey
                       || key == VocabStyleKey
                       || key == KeyboardStyleKey
                       || CommandCategories.All.Any(c => key == GetCategoryStyleKey(c)));
        }

        /// <summary>
        /// A category that shares its parent's colour produces the same key as the parent, so some
        /// keys can appear more than once in this sequence.
        /// </summary>
        public static IEnumerable<string> GetAllBuiltInStyleKeys()
        {
            yield return DefaultStyleKey;
            yield return WorkspaceStyleKey;
            yield return VocabStyleKey;
            yield return AutoContentStyleKey;
            yield return KeyboardStyleKey;
            foreach (var category in CommandCategories.All)
            {
                yield return GetCategoryStyleKey(category);
            }
        }

        public static string GetBuiltInStyleDisplayName(string key)
        {
            if (key == DefaultStyleKey)
            {
                return StringTranslator.T(DefaultStyleKey, "Styles");
            }
            if (key == WorkspaceStyleKey)
            {
                return StringTranslator.T(WorkspaceStyleKey, "Styles");
            }
            if (key == AutoContentStyleKey)
            {
                return StringTranslator.T(AutoContentStyleKey, "Styles");
            }
            if (key == VocabStyleKey)
            {
                return StringTranslator.T(VocabStyleKey, "Styles");
            }
            if (key == KeyboardStyleKey)
            {
                // The keyboard style is translated under the text Keyboard rather than its key.
                return StringTranslator.T("Keyboard", "Styles");
            }
            foreach (var category in CommandCategories.All)
            {
                if (key == GetCategoryStyleKey(category))
                {
                    return category.DisplayName;
                }
            }
            // User keys reach this point, so callers check IsBuiltInStyleKey first, as
            // GridSetStyle.DisplayName does.
            throw new InvalidOperationException("The given key does not match a built in style.");
        }
    }
}
