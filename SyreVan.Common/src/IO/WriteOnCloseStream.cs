using System;
using System.IO;

namespace SyreVan.IO
{
    /// <summary>Collects what is written and hands it on when closed, e.g. to encrypt it as a whole.</summary>
    internal sealed class WriteOnCloseStream : MemoryStream
    {
        private Action<byte[]> _onClose;

        public WriteOnCloseStream(Action<byte[]> onClose)
        {
            _onClose = onClose;
        }

        protected override void Dispose(bool disposing)
        {
            Action<byte[]> onClose = _onClose;
            _onClose = null;
            if (disposing && onClose != null)
            {
                onClose(ToArray());
            }
            base.Dispose(disposing);
        }
    }
}
