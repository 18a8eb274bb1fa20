/*
 * Disposable handle that raises Disposing from OnDispose, so that EventSuppressor learns when a
 * suppression scope ends.
 */
using System;

namespace SyreVan.Text.ObjectModel.Controller.EventSuppression
{
    internal class EventSuppressToken : SyreVan.ComponentModel.DisposableBase
    {
        #region Events

        public event EventHandler Disposing;

        #endregion

        #region Methods

        protected override void OnDispose()
        {
            var h = Disposing;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        #endregion
    }
}
