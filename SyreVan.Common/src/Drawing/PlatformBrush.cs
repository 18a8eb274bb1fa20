using System;

namespace SyreVan.Drawing
{
    /// <summary>
    /// A brush that fills an area. A frozen brush may be shared and can no longer change.
    /// </summary>
    public partial class PlatformBrush
    {
        protected PlatformBrush()
        {
        }

        public bool IsFrozen { get; private set; }

        public void Freeze()
        {
            IsFrozen = true;
        }

        protected void CheckNotFrozen()
        {
            if (IsFrozen)
                throw new InvalidOperationException("Cannot change a frozen brush.");
        }
    }
}
