/*
 * Keeps one background thread that connects to a phone over Bluetooth and runs hands-free,
 * call-audio, phonebook, message-access and message-notification connections to it. The current
 * GridPhoneConnectionToken, guarded by _connectionLock, names the target address.
 * CreateConnectionToken swaps tokens and starts the thread when needed. PhoneThreadStart reads the
 * token through GetConnectionToken, pairs the device, creates the service connections, polls them
 * with DoConnectionProcessing until the token is cancelled, then tears everything down. Public
 * call, audio, phonebook and message methods forward to whichever connection field is set, or
 * return a neutral result when it is null. Status changes go through SetStatus, which raises
 * ConnectionStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Microsoft.Win32;
using SyreVan.ComponentModel;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.HandsFree;
using SyreVan.GridPhone.HandsFreeProfileDriver;
using SyreVan.GridPhone.MessageAccessProfile;
using SyreVan.GridPhone.ObexFramework;
using SyreVan.GridPhone.PhoneBookAccessProfile;
using SyreVan.GridPhone.Utils;
using SyreVan.Logging;
using PowerModes = Microsoft.Win32.PowerModes;
using PowerModeChangedEventArgs = Microsoft.Win32.PowerModeChangedEventArgs;
using PowerModeChangedEventHandler = Microsoft.Win32.PowerModeChangedEventHandler;

namespace SyreVan.GridPhone
{
	// Class to handle all interfacing with Grid Phone
	public class GridPhoneController : DisposableBase, IGridPhoneController
	{
		/// <summary>
		/// Also used as the prefix of the thread's log messages.
		/// </summary>
		private const string _g3GridPhoneThreadName = "G3 Grid Phone";

		/// <summary>
		/// Guards _connectionToken and _phoneThread, so replacing a token and the thread's decision
		/// to exit cannot interleave.
		/// </summary>
		private readonly object _connectionLock = new object();
		/// <summary>
		/// An Address of null means no phone is wanted; the phone thread exits when it reads such a
		/// token.
		/// </summary>
		private GridPhoneConnectionToken _connectionToken;
		/// <summary>
		/// Set while the phone thread runs and cleared by GetConnectionToken just before the thread
		/// exits, so a later CreateConnectionToken with an address starts a new thread.
		/// </summary>
		private Thread _phoneThread;
		/// <summary>
		/// Gates retries: WaitForNextConnectionAttempt decides when the thread may try again. It is
		/// reset whenever a token is replaced and after each successful pass.
		/// </summary>
		private readonly ConnectionInfo _connectionInfo;

		/// <summary>
		/// Holds per-service connection-attempt state and keep-alive decisions, consulted by
		/// CreateServiceConnection and DoConnectionProcessing.
		/// </summary>
		private readonly PhoneServices _phoneServices = new PhoneServices();
		/// <summary>
		/// These five fields are assigned and cleared on the phone thread but read by the public
		/// methods from other threads without the lock, so a caller can find null and get the
		/// default result.
		/// </summary>
		private HandsFreeConnection _handsfreeConnection;
		private ScoServerConnection _scoServerConnection;
		private PhonebookAccessConnection _phonebookConnection;
		private MessageAccessConnection _messageAccessConnection;
		private MessageNotificationListener _messageNotificationListener;

		/// <summary>
		/// EnsurePaired pairs again when the device lacks any of these, then enables the missing
		/// ones.
		/// </summary>
		private static readonly IEnumerable<Guid> RequiredBluetoothServices = new[]
		{BluetoothService.PhonebookAccessPse, BluetoothService.MessageAccessServer};

		public IGridPhoneSettings Settings { get; }

		public BluetoothAddress Address { get; private set; }
		public GridPhoneStatus ConnectionStatus { get; private set; }
		public IEnumerable<GridPhoneServices> MissingServices { get; private set;} = Enumerable.Empty<GridPhoneServices>();

		public void EndCall()
		{
			_handsfreeConnection?.EndCall();
		}

		public void AcceptCall()
		{
			_handsfreeConnection?.AnswerCall();
		}

		public void Call(string number)
		{
			_handsfreeConnection?.MakeCall(number);
		}

		public void SendAudio(PhoneAudioData data)
		{
			_scoServerConnection?.SendData(data);
		}

		/// <summary>
		/// Reports Disconnected while no hands-free connection exists.
		/// </summary>
		public PhoneState PhoneState => _handsfreeConnection?.PhoneState ?? PhoneState.Disconnected;

		/// <summary>
		/// Requires a true flag; null, meaning the device has not been checked yet, counts as not
		/// an iPhone.
		/// </summary>
		public bool IsIPhoneConnected => ConnectionStatus == GridPhoneStatus.Connected && _connectionToken?.HasIOSMessagingService == true;

		public async Task<IEnumerable<CallLogEntry>> GetCallLog(CancellationToken token)
		{
			// With no phonebook connection this yields an empty list rather than throwing.
			return await (_phonebookConnection?.GetCallLog(token) ?? Task.FromResult(Enumerable.Empty<CallLogEntry>()));
		}

		public async Task<IEnumerable<PhoneBookContact>> GetContacts(CancellationToken token)
		{
			return await (_phonebookConnection?.GetContacts(token) ?? Task.FromResult(Enumerable.Empty<PhoneBookContact>()));
		}

		public async Task<GetMessageResult> GetMessages(MessageFolderType folder, CancellationToken token,
			DateTime? beginPeriod = null,
			DateTime? endPeriod = null,
			ushort? maxMsgCount = null)
		{
			// The MAMask flags select which listing fields the phone returns; without a
			// message-access connection the result is GetMessageResult.TaskFailed.
			return await (_messageAccessConnection?.GetMessages(folder, token,
				beginPeriod: beginPeriod,
				endPeriod: endPeriod,
				maxMsgCount: maxMsgCount,
				parameters: MAMask.datetime |
							   MAMask.sender_name |
							   MAMask.sender_addressing |
							   MAMask.recipient_name |
							   MAMask.recipient_addressing |
							   MAMask.type |
							   MAMask.read |
							   MAMask.sent) ?? GetMessageResult.TaskFailed);
		}

		public async Task<GetMessageResult> GetMessagesStatus(CancellationToken token)
		{
			return await (_messageAccessConnection?.GetMessagesStatus(token) ?? GetMessageResult.TaskFailed);
		}

		public async Task<string> RequestFullSmsText(string msgHandle, CancellationToken token)
		{
			// Yields null text when no message-access connection exists.
			return await (_messageAccessConnection?.RequestFullSmsText(msgHandle, token) ?? Task.FromResult<string>(null));
		}

		public async Task<SendSmsResult> SendMessage(string number, string msg, CancellationToken token)
		{
			return await (_messageAccessConnection?.SendMessage(number, msg, token) ?? Task.FromResult(SendSmsResult.NotConnected));
		}

		public async Task<bool> SetMessageStatusRead(string msgHandle, CancellationToken token)
		{
			return await (_messageAccessConnection?.SetMessageStatusRead(msgHandle, token) ?? Task.FromResult(false));
		}

		public event EventHandler PhoneStateChanged;
		public event EventHandler ConnectionStatusChanged;
		public event IncomingCallEvent IncomingCallNotification;
		public event EventHandler<MessageEventArgs> MessageNotification;

		/// <summary>
		/// The dispose action passes a null address, so disposal makes the phone thread tear down
		/// and exit. The power subscription is removed on dispose, and the final call starts the
		/// thread only if settings.Address is not null.
		/// </summary>
		public GridPhoneController(IGridPhoneSettings settings)
		{
			Settings = settings;
			_connectionInfo = new ConnectionInfo();

			AddDisposeAction(() => CreateConnectionToken());
			if (OperatingSystem.IsWindows()) // power events come from Windows only
				AddDisposableEventHandler<PowerModeChangedEventHandler>(
					h => SystemEvents.PowerModeChanged += h,
					h => SystemEvents.PowerModeChanged -= h,
					OnPowerModeChanged);

			CreateConnectionToken(settings.Address);
		}

		/// <summary>
		/// Swaps in a null-address token; its task completes when the thread exits. The timeout
		/// only ends the wait, and teardown continues in the background.
		/// </summary>
		public async Task Disconnect(TimeSpan timeout)
		{
			await Task.WhenAny(CreateConnectionToken(singleConnectionChance: true)?.WaitTask() ?? Task.FromResult(true), TimerService.Delay(timeout));
		}

		/// <summary>
		/// A single-chance token makes the thread report once no service is still Connecting. True
		/// comes back only if a required service connected in time. Otherwise the connection is
		/// torn down; for example a failed result after 3 s of a 10 s timeout returns false with no
		/// timeout warning.
		/// </summary>
		public async Task<bool> Connect(BluetoothAddress address, TimeSpan timeout)
		{
			var timeoutTask = TimerService.Delay(timeout);
			var connectionTask = CreateConnectionToken(address, singleConnectionChance: true).WaitTask();

			var completedTask = await Task.WhenAny(connectionTask, timeoutTask);
			// Reading Result here cannot block because the task has already completed.
			if (completedTask == connectionTask && connectionTask.Result)
				return true;

			if (completedTask == timeoutTask)
				Logger.Instance.Warn("GridPhone connection timed out");

			CreateConnectionToken();
			return false;
		}

		/// <summary>
		/// Missing services are compared ignoring order, so [Phonebook, HandsFree] after
		/// [HandsFree, Phonebook] raises no event. The event runs on the thread pool so handlers do
		/// not stall the phone thread; two events can run concurrently, and handlers see the
		/// current properties, not a snapshot.
		/// </summary>
		private void SetStatus(GridPhoneStatus status, BluetoothAddress address, IEnumerable<GridPhoneServices> missingServices = null)
		{
			missingServices ??= Enumerable.Empty<GridPhoneServices>();
			if (ConnectionStatus != status || Address != address ||
			    !MissingServices.OrderBy(t => t).SequenceEqual(missingServices.OrderBy(t => t)))
			{
				Address = address;
				ConnectionStatus = status;
				MissingServices = missingServices;

				_ = Task.Run(() => ConnectionStatusChanged?.Invoke(this, EventArgs.Empty));

				var missingText = missingServices.Any()?$", missing {string.Join(", ", missingServices)} services":string.Empty;
				Logger.Instance.Trace($"GridPhone[{address}] Status:{status}{missingText}");
			}
		}

		/// <summary>
		/// Only Resume acts. It installs a fresh token for the same address, replacing the current
		/// one, and that token carries no single-chance flag.
		/// </summary>
		private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			if (e is not { Mode: PowerModes.Resume })
				return;

			Logger.Instance.Info("OnPowerModeChanged - Resume, refreshing grid phone connection");
			lock (_connectionLock)
			{
				if (_connectionToken != null)
					CreateConnectionToken(_connectionToken.Address, refreshConnection: true);
			}
		}

		/// <summary>
		/// The token is replaced when there is none, the address differs, a refresh is asked for,
		/// or a retry wait is pending, so a new request interrupts a wait. Passing no address asks
		/// the thread to stop. The caller can await the returned token's WaitTask.
		/// </summary>
		private GridPhoneConnectionToken CreateConnectionToken(BluetoothAddress address = null, bool singleConnectionChance = false, bool refreshConnection = false)
		{
			lock (_connectionLock)
			{
				if (_connectionToken == null || _connectionToken.Address != address || refreshConnection || _connectionInfo?.IsWaitingForNextAttempt ==true)
				{
					_connectionToken?.Dispose();
					_connectionToken = new GridPhoneConnectionToken(address, singleConnectionChance);
					_connectionInfo?.Reset();
				}

				// A background thread does not keep the process alive; lowest priority keeps
				// polling from competing with other work.
				if (_connectionToken.Address != null && _phoneThread == null)
				{
					_connectionInfo?.Reset();
					_phoneThread = new Thread(PhoneThreadStart)
					{
						Name = _g3GridPhoneThreadName,
						Priority = ThreadPriority.Lowest,
						IsBackground = true
					};
					_phoneThread.Start();
				}
				return _connectionToken;
			}
		}

		/// <summary>
		/// Returns false when no token with an address exists. In that case it completes the token
		/// with true, which ends a Disconnect wait, and clears the thread field under the same lock
		/// CreateConnectionToken uses.
		/// </summary>
		private bool GetConnectionToken(out GridPhoneConnectionToken connectionToken, out CancellationToken cancellationToken)
		{
			lock (_connectionLock)
			{
				connectionToken = _connectionToken?.Address != null ? _connectionToken : null;
				var result = connectionToken != null;

				if (!result)
				{
					_connectionToken?.SetResult(true);
					_connectionToken = null;
					_phoneThread = null;
				}

				cancellationToken = connectionToken?.CancellationToken ?? CancellationToken.None;
				return result;
			}
		}

		/// <summary>
		/// One pass of the outer loop per connection attempt. Because continue inside try still
		/// runs finally, a skipped wait or failed pairing also goes through the
		/// Disconnecting/Disconnected updates and the 2 s pause.
		/// </summary>
		private void PhoneThreadStart()
		{
			Logger.Instance.Trace("Starting G3 Grid Phone thread");
			while (GetConnectionToken(out var connectionToken, out var threadToken))
			{
				try
				{
					// When this returns false, the loop goes back and reads the token again.
					if (!_connectionInfo.WaitForNextConnectionAttempt(true, _connectionToken.CancellationToken))
						continue;

					// A device reached through the Bluetooth stand-in is taken as paired, with its services enabled.
					var deviceInfo = BluetoothStandIn.IsActive ? null : new BluetoothDeviceInfo(connectionToken.Address);
						// Set once per token; it stays false when BluetoothStandIn is active.
						connectionToken.HasIOSMessagingService ??= deviceInfo?.HasIOSMessageService() ?? false;

					if (deviceInfo != null && !EnsurePaired(deviceInfo, threadToken))
					{
						// The same token is kept, so pairing is retried on the next pass.
						connectionToken.FailedToPair = true;
						continue;
					}

					SetStatus(GridPhoneStatus.Connecting, connectionToken.Address);
					// Clears attempt counts so each service gets a fresh initial attempt.
					_phoneServices.ResetConnectionAttempts();
					foreach (var service in PhoneServices.All)
						CreateServiceConnection(service, connectionToken.Address, connectionToken.CancellationToken);

					// Runs until the token's cancellation token fires.
					while (!threadToken.IsCancellationRequested)
					{
						// Single-chance tokens never recreate missing connections, so each service
						// gets one attempt from the loop above.
						DoConnectionProcessing(!connectionToken.SingleConnectionAttempt, connectionToken.Address, threadToken);

						var messageAccessStatus = PhoneServices.Required.Select(GetServiceStatus);
						// One connected required service is enough to report Connected.
						var success = messageAccessStatus.Any(s => s == GridPhoneStatus.Connected);
						if (success)
							_connectionInfo.Reset();

						// Lists every non-connected service, even when the overall status is
						// Connected.
						var missingServices = PhoneServices.All.Where(s => GetServiceStatus(s) != GridPhoneStatus.Connected).ToList();
						SetStatus(success ? GridPhoneStatus.Connected : GridPhoneStatus.Connecting, connectionToken.Address, missingServices);
						if (connectionToken.SingleConnectionAttempt)
						{
							// The result is set only once no service is still Connecting. Polling
							// continues afterwards until cancellation.
							if (!PhoneServices.All.Select(GetServiceStatus).Any(s => s == GridPhoneStatus.Connecting))
							{
								// Taken because GetConnectionToken also sets the token's result
								// under this lock.
								lock (_connectionLock)
									connectionToken.SetResult(success);

								var text = connectionToken.HasIOSMessagingService == true ? " to an iPhone" : string.Empty;
								Logger.Instance.Info($"{_g3GridPhoneThreadName}: {(success ? "Successfully completed" : "Failed")} initial connection attempt{text}");
							}
						}
					}
				}
				catch (Exception e)
				{
					// The error is logged, then cleanup runs and the outer loop reads the token
					// again.
					Logger.Instance.Error($"{_g3GridPhoneThreadName} exception - {e}");
				}
				finally
				{
					try
					{
						// Cleanup
						SetStatus(GridPhoneStatus.Disconnecting, connectionToken.Address);
						// Only connected services get a disconnection request. The loop below
						// keeps polling, without creating connections or a time limit, until every
						// request's task completes.
						var disconnectingTasks = PhoneServices.All.Where(s => GetServiceStatus(s) == GridPhoneStatus.Connected)
							.Select(s => GetServiceConnection(s).SendDisconnectionRequest()).ToList();

						while (disconnectingTasks.Any(t => !t.IsCompleted))
							DoConnectionProcessing(false, null, CancellationToken.None);

						// Disposes every service, including ones that never connected.
						foreach (var service in PhoneServices.All)
							DisposeServiceConnection(service);

						SetStatus(GridPhoneStatus.Disconnected, connectionToken.Address);
						// Reports Disconnected first with the address and then with null, two
						// distinct events two seconds apart.
						TimerService.Sleep(2000);
						SetStatus(GridPhoneStatus.Disconnected, null);
					}
					catch (Exception e)
					{
						Logger.Instance.Error($"{_g3GridPhoneThreadName} exception during disconnection - {e}");
					}
				}
			}
			Logger.Instance.Trace($"Exiting G3 Grid Phone thread");
		}

		/// <summary>
		/// Makes one polling pass over all services. A missing connection is created when allowed;
		/// a Disconnected one is disposed so a later pass can recreate it. The 100 ms sleep is
		/// skipped when any connection reported pending data, so busy links are polled
		/// back-to-back.
		/// </summary>
		private void DoConnectionProcessing(bool allowConnectionCreation, BluetoothAddress address, CancellationToken token)
		{
			var waitingOnData = false;

			foreach (var service in PhoneServices.All)
			{
				var connection = GetServiceConnection(service);
				if (connection == null & allowConnectionCreation)
				{
					CreateServiceConnection(service, address, token);
					continue;
				}

				if (connection is { ConnectionStatus: not GridPhoneStatus.Disconnected })
				{
					waitingOnData |= connection.DoProcessing(token);
					if (connection.ConnectionStatus == GridPhoneStatus.Connected)
					{
						// The flag passed is the pending-data state gathered so far in this pass.
						if (connection is IPreservedConnection c && _phoneServices.ShouldSendKeepAliveMessage(service, waitingOnData))
							c.KeepAlive();
						_phoneServices.ResetConnectionAttempts(service);
					}
				}
				else if (connection != null)
					DisposeServiceConnection(service);
			}

			if (!waitingOnData)
				TimerService.Sleep(100);
		}

		/// <summary>
		/// Pairs when the device is unauthenticated or lacks a required service, then reads its
		/// state again. It fails if still unauthenticated, otherwise enables the missing services,
		/// stopping early on cancellation. The handsfree audio gateway service is disabled when
		/// installed.
		/// </summary>
		private bool EnsurePaired (BluetoothDeviceInfo deviceInfo, CancellationToken token)
		{
			if (!deviceInfo.Authenticated || RequiredBluetoothServices.Except(deviceInfo.InstalledServices).Any())
			{
				Logger.Instance.Warn("GridPhone attempting pair request to "+deviceInfo.DeviceName);
				SetStatus(GridPhoneStatus.Pairing, deviceInfo.DeviceAddress);
				deviceInfo.PairRequest();
				deviceInfo.Refresh();
			}

			if (!deviceInfo.Authenticated)
			{
				Logger.Instance.Error("GridPhone could not connect to "+deviceInfo.DeviceName+" because it failed to pair");
				return false;
			}

			foreach (var service in RequiredBluetoothServices.Where(s => !deviceInfo.InstalledServices.Contains(s)))
			{
				if (token.IsCancellationRequested) return false;
				deviceInfo.EnableBluetoothService(service);
			}

			if (deviceInfo.InstalledServices.Contains(BluetoothService.HandsfreeAudioGateway))
				deviceInfo.DisableBluetoothService(BluetoothService.HandsfreeAudioGateway);

			return deviceInfo.Authenticated;
		}

		/// <summary>
		/// These three handlers re-raise connection events with the controller as sender, on
		/// whatever thread the connection raised them.
		/// </summary>
		private void OnPhoneStateChanged(object sender, EventArgs e)
		{
			PhoneStateChanged?.Invoke(this, e);
		}
		
		private void OnMessageNotification(object sender, MessageEventArgs e)
		{
			MessageNotification?.Invoke(this, e);
		}

		private void OnIncomingCallNotification(object sender, IncomingCallEventArgs e)
		{
			IncomingCallNotification?.Invoke(this, e);
		}

		private GridPhoneStatus GetServiceStatus(GridPhoneServices service)
		{
			// A null connection counts as Disconnected.
			return GetServiceConnection(service)?.ConnectionStatus ?? GridPhoneStatus.Disconnected;
		}

		/// <summary>
		/// Maps each service to its field; any other value throws.
		/// </summary>
		private IGridPhoneConnection GetServiceConnection(GridPhoneServices service)
		{
			return service switch
			{
				GridPhoneServices.HandsFree => _handsfreeConnection,
				GridPhoneServices.Phonebook => _phonebookConnection,
				GridPhoneServices.Messaging => _messageAccessConnection,
				GridPhoneServices.HandsFreeAudio => _scoServerConnection,
				GridPhoneServices.MessagingNotifications => _messageNotificationListener,
				_ => throw new ArgumentException($"GetService unexpected GridPhoneService value {service}")
			};
		}

		private IGridPhoneConnection CreateServiceConnection(GridPhoneServices service, BluetoothAddress address, CancellationToken token)
		{
			// A device reached through the Bluetooth stand-in makes no connections to this computer, so nothing listens for its notifications.
			if (service == GridPhoneServices.MessagingNotifications && (GetServiceConnection(GridPhoneServices.Messaging) == null || BluetoothStandIn.IsActive))
				return null;

			// Returns null when _phoneServices refuses another attempt; DoConnectionProcessing
			// asks again on later passes.
			if (!_phoneServices.CanAttemptConnection(service, address))
				return null;

			Logger.Instance.Trace($"Creating {service} connection");
			switch (service)
			{
				case GridPhoneServices.HandsFree:
					_handsfreeConnection = new HandsFreeConnection(new BluetoothConnection(address, BluetoothService.Handsfree));
					// These subscriptions are removed in DisposeHandsFreeConnection before
					// disposal.
					_handsfreeConnection.PhoneStateChanged += OnPhoneStateChanged;
					_handsfreeConnection.IncomingCallNotification += OnIncomingCallNotification;
					return _handsfreeConnection;
				case GridPhoneServices.Phonebook:
					return _phonebookConnection = new PhonebookAccessConnection(new BluetoothConnection(address, BluetoothService.PhonebookAccessPse), token);
				case GridPhoneServices.Messaging:
					return _messageAccessConnection = new MessageAccessConnection(new BluetoothConnection(address, BluetoothService.MessageAccessServer), token);
				case GridPhoneServices.HandsFreeAudio:
					return _scoServerConnection = new ScoServerConnection(address, Settings);
				case GridPhoneServices.MessagingNotifications:
					// Built on the current message-access connection, which the check above
					// requires to exist; if notifications come first in PhoneServices.All, the
					// listener is created on a later pass.
					_messageNotificationListener = new MessageNotificationListener(_messageAccessConnection, address, token);
					_messageNotificationListener.MessageNotification += OnMessageNotification;
					return _messageNotificationListener;
				default:
					throw new ArgumentException($"CreateServiceConnection unexpected GridPhoneService value {service}");
			}
		}

		/// <summary>
		/// Dispatches to the per-service disposer; unknown values throw.
		/// </summary>
		private void DisposeServiceConnection(GridPhoneServices service)
		{
			Logger.Instance.Trace($"Destroying {service} connection");
			switch (service)
			{
				case GridPhoneServices.HandsFree:
					DisposeHandsFreeConnection();
					break;
				case GridPhoneServices.Phonebook:
					DisposePhonebookConnection();
					break;
				case GridPhoneServices.Messaging:
					DisposeMessageAccessConnection();
					break;
				case GridPhoneServices.HandsFreeAudio:
					DisposeScoServerConnection();
					break;
				case GridPhoneServices.MessagingNotifications:
					DisposeMessageNotificationListener();
					break;
				default:
					throw new ArgumentException($"GetService unexpected GridPhoneService value {service}");
			}
		}

		/// <summary>
		/// Each disposer below does nothing when its field is already null, so it can be called
		/// repeatedly. Handlers are unsubscribed before Dispose, and the field is cleared so the
		/// public methods fall back to their defaults.
		/// </summary>
		private void DisposeScoServerConnection()
		{
			if (_scoServerConnection != null)
			{
				_scoServerConnection.Dispose();
				_scoServerConnection = null;
			}
		}

		private void DisposeHandsFreeConnection()
		{
			if (_handsfreeConnection != null)
			{
				_handsfreeConnection.IncomingCallNotification -= OnIncomingCallNotification;
				_handsfreeConnection.PhoneStateChanged -= OnPhoneStateChanged;
				_handsfreeConnection.Dispose();
				_handsfreeConnection = null;
			}
		}

		private void DisposePhonebookConnection()
		{
			if (_phonebookConnection != null)
			{
				_phonebookConnection.Dispose();
				_phonebookConnection = null;
			}
		}

		private void DisposeMessageAccessConnection()
		{
			if (_messageAccessConnection != null)
			{
				_messageAccessConnection.Dispose();
				_messageAccessConnection = null;
			}
		}

		private void DisposeMessageNotificationListener()
		{
			if (_messageNotificationListener != null)
			{
				_messageNotificationListener.MessageNotification -= OnMessageNotification;
				_messageNotificationListener.Dispose();
				_messageNotificationListener = null;
			}
		}
	}
}
