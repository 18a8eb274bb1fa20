/*
 * A report line made of a markdown header and a list of child objects that the view can expand or
 * collapse. ToString flattens the header and the children into text for the clipboard copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class ReportExpandableItemViewModel : ViewModelBase
    {
        private bool _isExpanded;

        /// <summary>
        /// Change notification is raised on every set, even when the value has not changed.
        /// </summary>
        public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; NotifyOfPropertyChange( "IsExpanded" ); } }
        public bool WrapItems { get; }
        public MarkdownText Markdown { get; }
        public ObservableCollection<object> Items { get; private set; }

        public ReportExpandableItemViewModel(MarkdownText markdown, bool wrap, IEnumerable<object> items)
        {
            Markdown = markdown;
            // This changes the markdown object that was passed in, not a copy.
            Markdown.ShowBullet = false;
            WrapItems = wrap;
            // The items are enumerated once and copied here. Later changes to the source sequence
            // are not reflected, and lazy LINQ passed by callers runs at this point.
            Items = new ObservableCollection<object>( items );
        }

        public override string ToString()
        {
            // The output is the header, then each child on its own line, then a trailing newline.
            // Nested items add their own trailing newline, which leaves blank lines between nested
            // groups.
            var stringBuilder = new StringBuilder(Markdown.ToString());
            foreach(var item in Items)
            {
                stringBuilder.Append(Environment.NewLine + item.ToString());
            }
            stringBuilder.Append(Environment.NewLine);
            
            return stringBuilder.ToString();
        }
    }
}
