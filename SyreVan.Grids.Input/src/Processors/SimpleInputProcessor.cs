/*
 * Acts as a minimal input processor: it stores the targets it is given and raises TargetsChanged
 * with the new collection on every assignment, including null or the same collection again. It
 * holds nothing to release, so Dispose is empty.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors
{
    public class SimpleInputProcessor : IInputProcessor, IDisposable
    {
        public Highlighter Highlighter { get; }

        public event EventHandler<IEnumerable<ITarget>> TargetsChanged;

        public SimpleInputProcessor(Highlighter highlighter)
        {
            Highlighter = highlighter;
        }

        private TargetCollection _targets;
        public TargetCollection Targets
        {
            get => _targets;
            set
            {
                _targets = value;
                TargetsChanged?.Invoke(this, _targets);
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
        }
        #endregion
    }
}
