using System.Threading;

namespace SyreVan.Threading
{
    public static class CancellationExtensions
    {
        /// <summary>Registers a callback for cancellation; false (and nothing registered) when the token is already cancelled.</summary>
        public static bool TryRegister(this CancellationToken cancellationToken, Action callback)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            cancellationToken.Register(callback);
            return true;
        }

        /// <summary>The source's token, or a cancelled token once the source is disposed.</summary>
        public static CancellationToken SafeGetCancellationToken(this CancellationTokenSource source)
        {
            try
            {
                return source.Token;
            }
            catch (ObjectDisposedException)
            {
                return new CancellationToken(true);
            }
        }
    }
}
