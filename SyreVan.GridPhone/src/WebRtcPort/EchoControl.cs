/*
 * A float complex pair stored imaginary part first, and echo cancellation strength levels.
 */
namespace SyreVan.GridPhone.WebRtcPort
{
    public struct Complex
    {
        public float im;
        public float re;
    };

    public enum EchoCancellationMode
    {
        None,

        Conservative,

        Moderate,

        Aggressive,
    }
}
