/*
 * Contract for running an async callback under error handling, and for classifying and unwrapping
 * exceptions.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage
{
    public interface IErrorHandling
    {
        Task<T> DoErrorHandling<T>(Func<Task<T>> callback, bool onlyLogErrors = false, string callerMemberName = null);

        bool IsConnectionResetException(Exception e);
        Exception UnwrapException(Exception e);
    }
}
