/*
 * Drives one OBEX request/response exchange on a Bluetooth connection as a polled state machine.
 * Each Process call takes one step: the first sends the request and starts the deadline, later
 * ones try to read a whole response, and for Get a continue response triggers a GetNext request
 * while body data accumulates. GetResponse waits on a semaphore starting at zero, released only
 * when a final response arrives or on disposal. Timeouts and exceptions just store a response, so
 * disposal is what frees a waiter in those cases.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public class ObexProcedure : DisposableBase
    {
        private readonly SemaphoreSlim _semaphore = new (0);
        private readonly bool _traceLogging;
        private readonly bool _isConnectionProcedure;
        private readonly TimeSpan _timeout;
        private ObexRequest _currentRequest;
        private ObexResponse _response;
        private DateTime? _timestamp;
        internal string Path { get; }
        /// <summary>
        /// Decided from the first response and kept for the rest of the exchange; null until then.
        /// </summary>
        private bool? _acceptAnyFinalFlagAsCommunicationEnd;

        public ObexProcedure(
            ObexRequest request,
            string path = null,
            TimeSpan? timeout = null,
            bool traceLogging = true)
        {
            _isConnectionProcedure = request.Operation == ObexOperationCode.Connect;
            _timeout = timeout ?? 
                       (_isConnectionProcedure ? 
                           ObexProtocol.DefaultObexConnectionTimeout :
                           ObexProtocol.DefaultObexRequestTimeout);
            _traceLogging = traceLogging;
            // A connect procedure cannot carry a folder path; supplying one throws.
            if (_isConnectionProcedure && path != null)
                throw new ArgumentException($"Incorrect \"Path\" parameter, set folder requests can not be sent before a connection has been established");
            Path = path;
            _currentRequest = request;
        }

        internal async Task<ObexResponse> GetResponse(CancellationToken token)
        {
            await _semaphore.WaitAsync(token);
            // Falls back to a Timeout response if the semaphore was released with nothing stored.
            return _response ??= new ObexResponse(StatusCode.Timeout, null);
        }

        internal ObexProcedureStatus Process(IBluetoothConnection client, ObexBuffer obexBuffer)
        {
            try
            {
                var stream = client.GetStream();
                // A null timestamp marks the first call: the deadline becomes now plus the timeout
                // and the request is written, with no read on this call.
                if (_timestamp == null)
                {
                    _timestamp = TimerService.Now.Add(_timeout);
                    if (_traceLogging)
                        Logger.Instance.Trace($"ObexProcedure: Sending {_currentRequest}");
                    stream.Write(_currentRequest.ToBytes());
                    return ObexProcedureStatus.Processing;
                }

                // Returns false until a complete packet is buffered, in which case only the
                // timeout check below runs.
                if (obexBuffer.ReadFullObexPacket(stream, out var code, out var data))
                {
                    var response = new ObexResponse((StatusCode)code, data, _isConnectionProcedure);
                    if (_traceLogging)
                        Logger.Instance.Trace($"ObexProcedure: Received {response} for {_currentRequest}");
                    // Becomes false only when the first response is Continue with the Final bit
                    // set. Then later Continue|Final responses keep the exchange going and only OK
                    // counts as success. Otherwise any final status ends it and counts as success.
                    _acceptAnyFinalFlagAsCommunicationEnd ??= !response.IsContinue(false) || !response.Status.HasFlag(StatusCode.Final);
                    // Only Get operations are continued; for other operations a continue response
                    // falls through and completes the procedure.
                    if (_currentRequest.Operation == ObexOperationCode.Get &&
                        response.IsContinue(_acceptAnyFinalFlagAsCommunicationEnd.Value))
                    {
                        // Body chunks accumulate in the first response object, whose status is
                        // replaced by each newer one.
                        _response = _response?.ContinueAppend(response) ?? response;
                        // GetNext reuses only the name; no other headers of the original request
                        // are resent.
                        _currentRequest = new ObexRequest(ObexOperationCode.GetNext, _currentRequest.Name);
                        Logger.Instance.Trace($"ObexProcedure: Continuing {_currentRequest}");
                        stream.Write(_currentRequest.ToBytes());
                        return ObexProcedureStatus.Processing;
                    }
                    // A final response is merged, the waiter is released, and the result follows
                    // IsSuccess with the flag chosen above.
                    _response = _response?.ContinueAppend(response) ?? response;
                    _semaphore.Release();
                    return response.IsSuccess(_acceptAnyFinalFlagAsCommunicationEnd.Value) ?
                        ObexProcedureStatus.CompleteSuccess :
                        ObexProcedureStatus.CompleteFail;
                }

                // The deadline is checked only on calls that read no complete packet.
                if (_timestamp.HasValue && TimerService.IsTimedOut(_timestamp.Value))
                    return Timeout();
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"ObexProcedure processing exception - {e}");
                _response = new ObexResponse(StatusCode.InternalServerError, null);
                // Socket errors are reported as the remote side disconnecting; any other exception
                // as a failure.
                return e is SocketException ? ObexProcedureStatus.OtherSideDisconnected : ObexProcedureStatus.CompleteFail;
            }

            return ObexProcedureStatus.Waiting;
        }

        private ObexProcedureStatus Timeout()
        {
            Logger.Instance.Trace($"ObexProcedure: Time out for {_currentRequest}");
            _response = new ObexResponse(StatusCode.Timeout, null);
            return ObexProcedureStatus.Timeout;
        }
        
        protected override void OnDispose()
        {
            // Makes a waiter see Timeout if disposal happens before any response was stored.
            if (_response == null)
                Timeout();
            _semaphore.Release();
        }
    }
}
