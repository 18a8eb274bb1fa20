/*
 * Immutable event data: both values are set only by the constructor and expose only getters.
 */
using System;

namespace SyreVan.Grids.Grid3.Framework
{
    /// <summary>
    /// Identifies a product which has finished downloading. If voice ID is not null, it identifies a voice for that product.
    /// </summary>
    public sealed class FinishedDownloadingProductEventArgs : EventArgs
    {
        public string ProductKey { get; }
        public string VoiceId { get; }

        /// <summary>
        /// voiceId may be left out, in which case VoiceId is null.
        /// </summary>
        public FinishedDownloadingProductEventArgs(string productKey, string voiceId = null)
        {
            ProductKey = productKey;
            VoiceId = voiceId;
        }
    }
}
