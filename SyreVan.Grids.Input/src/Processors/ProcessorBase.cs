/*
 * Serves as the base for input processors. It holds a Highlighter and a settable TargetCollection,
 * and gives subclasses filtered copies of those targets. Both helpers return null when Targets is
 * null; otherwise they build a new collection and leave the stored one unchanged.
 */
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Processors
{
    public abstract class ProcessorBase : DisposableBase
    {
        public Highlighter Highlighter { get; }
        public virtual TargetCollection Targets { get; set; }

        #region Helpers
        protected TargetCollection VisibleTargets()
        {
            return Targets == null ? null : new TargetCollection(Targets.Where(t => t.IsVisible));
        }

        /// <summary>
        /// Keeps only the targets that report they can be activated by the given device type.
        /// </summary>
        protected TargetCollection ActivatableTargets(AccessDeviceType accessDeviceType)
        {
            return Targets == null ? null : new TargetCollection(Targets.Where(t => t.IsActivatable(accessDeviceType)));
        }
        #endregion
        protected ProcessorBase(Highlighter highlighter)
        {
            Highlighter = highlighter;
        }
    }
}
