/*
 * Listens for one Bluetooth client on a service, then answers OBEX requests from it, one complete
 * packet per DoProcessing call. Accepting starts in the constructor, bounded by the connection
 * timeout and a token linked to disposal and the caller's token; accept failures are only logged.
 * Connect and Disconnect are handled here and track a connection ID. Every other operation is
 * raised through RequestReceived: a handler setting Handled gets an OK reply, otherwise
 * NotImplemented. ConnectionStatus combines the accept task, the connection ID and the connect
 * deadline.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public partial class ObexServiceRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Set by a RequestReceived handler to make the server reply OK instead of NotImplemented.
        /// </summary>
        public bool Handled { get; set; }
        public ObexRequest Request { get; }

        public ObexServiceRequestEventArgs(ObexRequest request) => Request = request;
    }
    
    public sealed class ObexServer : DisposableBase, IGridPhoneConnection
    {
        public event ObexRequestEvent RequestReceived;
        
        private readonly Task<BluetoothClient> _acceptClientTask;
        private readonly ObexBuffer _obexBuffer = new ();
        /// <summary>
        /// Deadline, fixed at construction, for the client to send an OBEX Connect; past it an
        /// accepted client without a connection ID counts as disconnected.
        /// </summary>
        private readonly DateTime _connectionTimeout;
        private readonly Guid _obexTargetServiceGuid;
        private readonly string _serviceName;
        /// <summary>
        /// Set to 1 on a successful connect and cleared on disconnect; null means no OBEX session.
        /// </summary>
        private int? _connectionId;
        private IBluetoothConnection _connection;
        
        public ObexServer(BluetoothAddress address, Guid obexTargetServiceGuid, Guid bluetoothService,
            ServiceRecord serviceRecord, CancellationToken token)
        {
            _obexTargetServiceGuid = obexTargetServiceGuid;
            _serviceName = BluetoothService.GetName(bluetoothService);
            _connectionTimeout = TimerService.Now.Add(ObexProtocol.DefaultObexConnectionTimeout);
            var defaultTimeoutTokenSource = AddDisposable(new CancellationTokenSource());
            var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(defaultTimeoutTokenSource.Token, token);
            // Disposing the server cancels this source, which through the linked token stops a
            // pending accept.
            AddDisposeAction(defaultTimeoutTokenSource.Cancel);
           
            var btListener = new BluetoothClientListener(bluetoothService, serviceRecord);
            _acceptClientTask = btListener.AcceptClient(ObexProtocol.DefaultObexConnectionTimeout, tokenSource.Token, address);
            _acceptClientTask.ContinueWith(t =>
            {
                // Canceled accepts are not logged; faults and a client that ended up not connected
                // are.
                if (t.IsFaulted && !t.IsCanceled)
                {
                    Logger.Instance.Error($"Failed to create {_serviceName}, {t.Exception}");
                }
                else if(!t.IsCanceled && t.Result?.Connected != true)
                {
                    Logger.Instance.Error($"Failed to create {_serviceName}, failed to accept bluetooth client");
                }
            });
        }

        public GridPhoneStatus ConnectionStatus
        {
            get
            {
                if (!_acceptClientTask.IsCompleted)
                    return GridPhoneStatus.Connecting;
                if (!_acceptClientTask.IsCompletedSuccessfully || _acceptClientTask.Result?.Connected != true)
                    return GridPhoneStatus.Disconnected;
                // Example: a client is accepted but has sent no Connect yet; before the deadline
                // this reports Connecting, after it Disconnected.
                return _connectionId != null ? 
                    GridPhoneStatus.Connected : 
                    (_connectionTimeout > TimerService.Now ? GridPhoneStatus.Connecting : GridPhoneStatus.Disconnected);
            }
        }

        public bool DoProcessing(CancellationToken token)
        {
            try
            {
                // False means no connected client yet or no complete packet; true means one
                // request was answered.
                if (!_acceptClientTask.IsCompleted || _acceptClientTask.Result?.Connected != true)
                    return false;
                // The connection wrapper is created on first use and disposed with the server.
                _connection ??= AddDisposable(new BluetoothConnection(_acceptClientTask.Result));
                var stream = _connection.GetStream();
                if (!_obexBuffer.ReadFullObexPacket(stream, out var code, out var data))
                    return false;
                // Only a Connect packet is parsed with the fixed connect fields.
                stream.Write(ProcessRequest(new ObexRequest((ObexOperationCode)code, data, code == (byte)ObexOperationCode.Connect)));
            }
            catch (Exception e)
            {
                // Exceptions are logged and end this call.
                return Logger.Instance.ReturnError($"ObexServer: Error processing - {e}");
            }

            return true;
        }

        private byte[] ProcessRequest(ObexRequest request)
        {
            try
            {
                switch (request.Operation)
                {
                    case ObexOperationCode.Connect:
                        return HandleConnectionRequest(request);
                    case ObexOperationCode.Disconnect:
                        // Disconnect clears the ID and is always answered OK.
                        _connectionId = null;
                        return ObexResponse.Create(StatusCode.OK);
                }
                var args = new ObexServiceRequestEventArgs(request);
                // Handler exceptions are caught below and answered with NotImplemented.
                RequestReceived?.Invoke(this, args);
                if (args.Handled)
                    return ObexResponse.Create(StatusCode.OK);
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"ObexServer: Error processing message - {e}");
            }
            
            return ObexResponse.Create(StatusCode.NotImplemented);
        }

        private byte[] HandleConnectionRequest(ObexRequest request)
        {
            // A second Connect while already connected is refused with ServiceUnavailable.
            if (ConnectionStatus == GridPhoneStatus.Connected)
                return ObexResponse.Create(StatusCode.ServiceUnavailable);
            // A missing Target header yields an empty array, which the Guid constructor rejects;
            // ProcessRequest catches that and answers NotImplemented.
            var targetService = new Guid(request.GetHeader(ObexHeaderIdentifiers.Target)).FlipEndianness();
            if (_obexTargetServiceGuid != targetService)
            {
                Logger.Instance.Warn($"Unexpected connection request to obex server for {targetService} service");
                return ObexResponse.Create(StatusCode.ServiceUnavailable);
            }
            Logger.Instance.Trace($"Successfully created {_serviceName} connection");
            // Successful connects always get connection ID 1.
            _connectionId = 1;
            return ObexProtocol.CreateSuccessConnectionResponse(_connectionId.Value, _obexTargetServiceGuid);
        }
        
        /// <summary>
        /// Nothing is sent; the returned task is already complete.
        /// </summary>
        Task IGridPhoneConnection.SendDisconnectionRequest() => Task.FromResult(true);
    }
}
