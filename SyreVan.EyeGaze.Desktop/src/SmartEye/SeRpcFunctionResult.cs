/*
 * Pairs a typed RPC result with a success flag that is true only for an OK status; Result is kept
 * whatever the status.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;

namespace SyreVan.EyeGaze.Desktop.SmartEye;

public class SeRpcFunctionResult<T>
{
    public T Result { get; }
    public bool Success { get; }

    public SeRpcFunctionResult(T result, SEJsonRpcRequestStatus status)
    {
        Result = result;
        Success = status == SEJsonRpcRequestStatus.OK;
    }
}
