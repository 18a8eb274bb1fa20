/*
 * A node in a category tree that is shown as a search result. Its Model is the list of child
 * categories, and each node keeps its parent, a FullName separated by backslashes and a SortOrder.
 * FindCategory searches a subtree by FullName. Populate builds the tree from path strings,
 * creating any missing intermediate nodes through a factory supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using SyreVan.Grids.Shared;
using SyreVan.Symbols;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public class CategoryResultViewModelBase : SearchResultViewModel<List<CategoryResultViewModelBase>>
    {
   		/// <summary>
   		/// Populate matches this against a path segment, ignoring case; it is separate from Caption
   		/// and FullName.
   		/// </summary>
   		private readonly string _name;

   		public Color Border { get; set; }
   		public Color Background { get; set; }

        public string DisplayName => Caption;
        public string FullName { get; }
        public int SortOrder { get; protected set; }
        public CategoryResultViewModelBase Parent { get; private set; }

        public virtual Size? ItemSize => null;

        /// <summary>
        /// Constructor for Symbol X
        /// </summary>
        public CategoryResultViewModelBase()
            : base(null, null, new List<CategoryResultViewModelBase>())
        {
        }
        
        /// <summary>
        /// The symbol name comes from fullName with backslashes turned into underscores and
        /// lower-cased. For example, format "cat_{0}" with fullName "Food\Fruit" gives
        /// "cat_food_fruit". A null format leaves the category without a symbol.
        /// </summary>
        public CategoryResultViewModelBase(string caption, string name, string fullName, int sortOrder, [Localizable(false)] string symbolsFormatString, CategoryResultViewModelBase parent)
            : this(caption, name, fullName, sortOrder, symbolsFormatString == null ? null : new LibrarySymbol(string.Format(symbolsFormatString, fullName.Replace('\\', '_').ToLowerInvariant())), parent)
        {
        }

        public CategoryResultViewModelBase(string caption, string name, string fullName, int sortOrder, ISymbol symbol, CategoryResultViewModelBase parent, string folderGroupName = null)
            : base(caption, symbol, new List<CategoryResultViewModelBase>(), folderGroupName)
        {
            _name = name;
            FullName = fullName;
            SortOrder = sortOrder;
            Parent = parent;
            Background = Colors.White;
            Border = Color.FromRgb(169,169,169);
        }

	    /// <summary>
	    /// Depth-first search. Returns this node on an exact, case-sensitive FullName match,
	    /// otherwise the result from the one child subtree that finds it; SingleOrDefault throws if
	    /// more than one child subtree matches.
	    /// </summary>
	    public CategoryResultViewModelBase FindCategory(string categoryName)
		{
			if (FullName == categoryName)
				return this;

			return Model.Select(c => c.FindCategory(categoryName)).SingleOrDefault(c => c != null);
		}
    
        /// <summary>
        /// Each entry is a path such as "A\B\C", walked one parent segment at a time. "A" is found
        /// or created under root with FullName "A", then "B" under it with FullName "A\B", which
        /// leaves "C". "C" is then added with the whole query as its FullName unless a sibling of
        /// that name already exists. Segments are matched by name ignoring case, and existing
        /// children are cast to T.
        /// </summary>
        protected static void Populate<T>(T root, IEnumerable<string> categories, Func<string, string, T, T> create) where T : CategoryResultViewModelBase
        {
            foreach (var query in categories)
            {
                var current = root;
                var q = query;
                var subCategoryName = q;
                
                while (q.Contains("\\"))
                {
                	var sub = q.Split(new[]{"\\"}, StringSplitOptions.None);
	                subCategoryName = sub[1];
                    var parentName = sub[0];

	                var parent = current;
                    current = (T) parent.Model.FirstOrDefault(c => c._name.Equals(parentName, StringComparison.CurrentCultureIgnoreCase));

	                if (current == null)
	                {
		                // Children of the root get the bare segment as their FullName; deeper
		                // nodes append the segment to the parent's FullName.
		                parent.Model.Add(current = create(parentName, parent == root ? parentName : parent.FullName + "\\" + parentName, parent));
	                }

                    q = q.Substring(parentName.Length + 1);
                }

                if (!current.Model.Exists(c => c._name.Equals(subCategoryName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    current.Model.Add(create(subCategoryName, query, current));
                }
            }
        }
    }
}
