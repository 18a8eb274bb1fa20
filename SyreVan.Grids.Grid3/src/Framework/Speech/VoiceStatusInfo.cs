/*
 * Immutable result that bundles a voice list with flags for no internet and for authentication,
 * which defaults to true.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
    public class VoiceStatusInfo
    {
        public IEnumerable<SpeechVoiceInfo> VoicesInfo { get; }

        public bool NoInternet { get; }

        public bool Authenticated { get; }

        public VoiceStatusInfo(IEnumerable<SpeechVoiceInfo> voicesInfo, bool noInternet, bool authenticated = true)
        {
            VoicesInfo = voicesInfo;
            NoInternet = noInternet;
            Authenticated = authenticated;
        }
    }
}
