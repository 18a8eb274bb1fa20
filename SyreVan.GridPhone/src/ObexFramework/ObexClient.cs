/*
 * Runs one OBEX session over a Bluetooth connection as a queue of procedures, of which only the
 * head is worked on. The constructor starts the transport connect and queues the OBEX connect
 * request; SendRequest adds further procedures and returns a task for each response. DoProcessing
 * advances the head by one step per call, first inserting SetPath procedures when its folder
 * differs from the current one, and removes it when it ends. ConnectionStatus combines the
 * transport state, the connect request's outcome and a flag set when a procedure times out or the
 * other side disconnects.
 */
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.ObexFramework
{
    public sealed class ObexClient : DisposableBase, IGridPhoneConnection, IPreservedConnection
    {
        /// <summary>
        /// FIFO of pending procedures; the head is the one in progress, and every access is under
        /// _procedureLock.
        /// </summary>
        private readonly List<ObexProcedure> _procedures = new();
        private readonly ObexBuffer _obexBuffer = new();
        private readonly object _procedureLock = new();
        /// <summary>
        /// The connect request's task; its response supplies the connection id and decides the
        /// Connected status.
        /// </summary>
        private readonly Task<ObexResponse> _connectionRequest;
        private readonly IBluetoothConnection _connection;
        private readonly IAsyncResult _asyncConnection;

        /// <summary>
        /// Set on a timeout or remote disconnection; nothing in this class clears it, so status
        /// stays Disconnected.
        /// </summary>
        private bool _forceDisconnectionStatus;
        /// <summary>
        /// Folder the phone is taken to be in, used to skip SetPath steps when the next procedure
        /// names the same path.
        /// </summary>
        private string _targetObexFolderPath;

        /// <summary>
        /// -1 until the connect task has run to completion; after that it is the connect response's
        /// id, whether or not that response was a success.
        /// </summary>
        internal int ConnectionId
        {
            get
            {
                if (_connectionRequest.Status != TaskStatus.RanToCompletion)
                {
                    return -1;
                }

                return _connectionRequest.Result.ConnectionId;
            }
        }

        public ObexClient(IBluetoothConnection connection, Guid obexTargetServiceGuid, CancellationToken token)
        {
            _connection = AddDisposable(connection);
            _asyncConnection = _connection.BeginConnect();
            // Queued before the transport has connected; SendRequest lets Connect operations in
            // regardless of status.
            _connectionRequest = SendRequest(ObexProtocol.CreateConnectionRequest(obexTargetServiceGuid, _connection.ServiceName), token);
            _connectionRequest.ContinueWith(t =>
            {
                if (t.IsCanceled)
                {
                    Logger.Instance.Info($"Cancelled {_connection.ServiceName} connection request");
                    return;
                }
                Logger.Instance.Info(t.Result.IsSuccess()
                    ? $"Successfully created {_connection.ServiceName} connection"
                    : $"Failed to create {_connection.ServiceName} connection");
            });
        }

        /// <summary>
        /// Checked in order: forced disconnection, transport still connecting, transport down,
        /// connect request cancelled or faulted, still pending, rejected, then Connected. While the
        /// connect request is not yet assigned during construction it reports Connecting.
        /// </summary>
        public GridPhoneStatus ConnectionStatus
        {
            get
            {
                if (_forceDisconnectionStatus)
                {
                    return GridPhoneStatus.Disconnected;
                }

                if (!_asyncConnection.IsCompleted)
                {
                    return GridPhoneStatus.Connecting;
                }

                if (!_connection.Connected)
                {
                    return GridPhoneStatus.Disconnected;
                }

                if (_connectionRequest != null)
                {
                    if (_connectionRequest.IsCanceled || _connectionRequest.IsFaulted)
                    {
                        return GridPhoneStatus.Disconnected;
                    }

                    if (!_connectionRequest.IsCompleted)
                    {
                        return GridPhoneStatus.Connecting;
                    }

                    if (!_connectionRequest.Result.IsSuccess())
                    {
                        return GridPhoneStatus.Disconnected;
                    }

                    return GridPhoneStatus.Connected;
                }

                return GridPhoneStatus.Connecting;
            }
        }

        private bool TryPeekNext(out ObexProcedure procedure)
        {
            lock (_procedureLock)
            {
                procedure = _procedures.FirstOrDefault();
                return procedure != null;
            }
        }

        [SuppressMessage("ReSharper", "FunctionComplexityOverflow")]
        public bool DoProcessing(CancellationToken token)
        {
            if (!_asyncConnection.IsCompleted || !_connection.Connected)
            {
                return false;
            }

            try
            {
                if (TryPeekNext(out var procedure))
                {
                    // A head whose path differs from the current folder gets SetPath procedures
                    // put in front of it. For path telecom\msg the requests come as root, telecom,
                    // msg; reversed and each inserted at index 0, the queue becomes root, telecom,
                    // msg, original, and the root step is processed in this same call.
                    if (procedure.Path != null && procedure.Path != _targetObexFolderPath)
                    {
                        // Each SetPath procedure carries the full target path, so once the first
                        // starts, _targetObexFolderPath already matches and later calls do not
                        // insert the steps again.
                        var setFolderRequests = ObexFolders.CreateSetFolderRequests(procedure.Path, ConnectionId)
                            .Select(x => new ObexProcedure(x, procedure.Path)).Reverse().ToList();

                        lock (_procedureLock)
                        {
                            foreach (var rq in setFolderRequests)
                            {
                                _procedures.Insert(0, procedure = rq);
                            }
                        }
                    }

                    var response = procedure.Process(_connection, _obexBuffer);
                    switch (response)
                    {
                        case ObexProcedureStatus.Processing:
                            if (procedure.Path != null)
                            {
                                _targetObexFolderPath = procedure.Path;
                            }

                            return true;

                        case ObexProcedureStatus.Waiting:
                            return false;

                        case ObexProcedureStatus.Success:
                            if (procedure.Path != null)
                            {
                                _targetObexFolderPath = procedure.Path;
                            }

                            return ReleaseProcedure();

                        // A timeout or remote disconnection marks the whole connection
                        // Disconnected, not just this procedure.
                        case ObexProcedureStatus.Timeout:
                        case ObexProcedureStatus.OtherSideDisconnected:
                            _forceDisconnectionStatus = true;
                            return ReleaseProcedure();

                        case ObexProcedureStatus.Failed:
                            return ReleaseProcedure();
                    }
                }
            }
            catch (Exception ex)
            {
                return Logger.Instance.ReturnError($"Obex client exception - {ex}");
            }

            return false;
        }

        /// <summary>
        /// Removes and disposes the head of the queue, which is the procedure just processed, and
        /// always returns true.
        /// </summary>
        private bool ReleaseProcedure()
        {
            lock (_procedureLock)
            {
                var procedure = _procedures.FirstOrDefault();
                if (procedure != null)
                {
                    _procedures.Remove(procedure);
                }
                else
                {
                    Logger.Instance.Warn("Failed to dequeue and release obex procedure");
                }

                procedure?.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Keeps the link busy with a folder listing whose response task is not awaited.
        /// </summary>
        public void KeepAlive() => SendRequest(ObexFolders.CreateGetFolderListingRequest(ConnectionId, "KeepAliveRequest(GetFolderListing)"), CancellationToken.None);

        public async Task<ObexResponse> SendRequest(ObexRequest request, CancellationToken token, string path = null, TimeSpan? timeout = null, bool traceLogging = true)
        {
            var procedure = new ObexProcedure(request, path, timeout, traceLogging);
            lock (_procedureLock)
            {
                // The status check and the enqueue share one lock, so nothing is queued once the
                // status has left Connected, apart from the connect request itself.
                if (ConnectionStatus != GridPhoneStatus.Connected && request.Operation != ObexOperationCode.Connect)
                {
                    return new ObexResponse(StatusCode.NotConnected, null);
                }

                _procedures.Add(procedure);
            }

            return await procedure.GetResponse(token);
        }

        public async Task SendDisconnectionRequest()
        {
            await SendRequest(ObexProtocol.CreateDisconnectionRequest(ConnectionId), CancellationToken.None, timeout: ObexProtocol.DefaultObexDisconnectionTimeout);
        }

        /// <summary>
        /// Disposes every queued procedure, including ones still awaiting a response; the list
        /// itself is not cleared.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                lock (_procedureLock)
                {
                    foreach (var procedure in _procedures)
                    {
                        procedure.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Exception thrown when disposing of ObexClient - {ex}");
            }
        }
    }
}
