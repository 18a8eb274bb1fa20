/*
 * An observable list of targets, so bound views see additions and removals. RemoveProgress clears
 * the countdown display on each target it holds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyreVan.Grids.Input.Util;

namespace SyreVan.Grids.Input.Targets
{
    public class TargetCollection : ObservableCollection<ITarget>
    {
        public TargetCollection(IEnumerable<ITarget> targets) : base(targets)
        {
        }

        /// <summary>
        /// Wraps a single target as a one-item collection.
        /// </summary>
        public TargetCollection(ITarget target) : this(new[] { target })
        {
        }

        public TargetCollection()
        {            
        }

        public void RemoveProgress()
        {
            foreach (var itm in this)
            {
                itm.RemoveProgress();                
            }
        }
    }
}
