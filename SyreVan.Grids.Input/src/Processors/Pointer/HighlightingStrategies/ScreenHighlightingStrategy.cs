/*
 * Turns pointer moves, presses and releases into highlight requests raised as events. This default
 * highlights on every move and ignores down and up; subclasses change when highlighting happens.
 */
using System;

namespace SyreVan.Grids.Input.Processors.Pointer.HighlightingStrategies
{
    public class ScreenHighlightingStrategy
    {
        public event EventHandler HighlightCurrentTarget;

        public event EventHandler ClearHighlight;

        public virtual void Move()
        {
            OnHighlightCurrentTarget();
        }

        public virtual void Down()
        {
        }

        public virtual void Up()
        {
        }

        protected void OnHighlightCurrentTarget()
        {
            // Copying the handler to a local avoids calling null if the last subscriber detaches
            // between the check and the call.
            var handler = HighlightCurrentTarget;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected void OnClearHighlight()
        {
            var handler = ClearHighlight;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
