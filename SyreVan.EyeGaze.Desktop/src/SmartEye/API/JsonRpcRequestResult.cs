/*
 * Holds one JSON-RPC request's id, status, raw JSON response and any error text, with a one-line
 * text form.
 */
namespace SyreVan.EyeGaze.Desktop.SmartEye.API;

public class JsonRpcRequestResult
{
    public int RequestId { get; set; }

    public SEJsonRpcRequestStatus RequestStatus { get; set; }

    public string RequestError { get; set; }

    public string JsonResponse { get; set; }

    public override string ToString()
    {
        // A null or empty error prints as None.
        return
            $"RpcRequest[{RequestId}] Status:{RequestStatus} Response:{JsonResponse} Error:{(string.IsNullOrEmpty(RequestError) ? "None" : RequestError)}";
    }
}
