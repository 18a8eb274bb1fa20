using System;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage
{
    /// <summary>
    /// The program's handling of errors from calls to online services: each failure is logged with the name of the
    /// call and passed on to the caller, which turns it into the error it reports.
    /// </summary>
    public class ErrorHandling : IErrorHandling
    {
        public async Task<T> DoErrorHandling<T>(Func<Task<T>> callback, bool onlyLogErrors = false, string callerMemberName = null)
        {
            try
            {
                return await callback();
            }
            catch (Exception e)
            {
                var error = UnwrapException(e);
                if (onlyLogErrors || error.IsCancellation())
                    Logger.Instance.InfoFormat("{0} failed: {1}", callerMemberName, error.Message);
                else
                    Logger.Instance.ErrorFormat("{0} failed: {1}", callerMemberName, error);
                throw;
            }
        }

        /// <summary>True when the connection was reset or aborted by the other end, anywhere in the exception's chain.</summary>
        public bool IsConnectionResetException(Exception e)
        {
            for (var error = UnwrapException(e); error != null; error = UnwrapException(error.InnerException))
            {
                if (error is SocketException socketException &&
                    (socketException.SocketErrorCode == SocketError.ConnectionReset || socketException.SocketErrorCode == SocketError.ConnectionAborted))
                    return true;
            }
            return false;
        }

        public Exception UnwrapException(Exception e)
        {
            while (e is AggregateException || e is TargetInvocationException)
            {
                var unwrapped = e is AggregateException aggregate ? aggregate.Unwrap() : e.InnerException;
                if (unwrapped == null || unwrapped == e)
                    break;
                e = unwrapped;
            }
            return e;
        }
    }
}
