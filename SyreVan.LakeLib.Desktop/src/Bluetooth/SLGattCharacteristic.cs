/*
 * Wraps a Windows GATT characteristic behind the library's characteristic interface. It converts
 * WinRT buffers into byte arrays or strings, and turns failed communication statuses into logged
 * null or false results. Both write methods pack the bytes into an IBuffer through one shared
 * helper, which also catches exceptions and then runs a callback that performs the specific WinRT
 * write. Notifications take two separate steps: RegisterForNotifications enables them on the
 * device, while subscribing to ValueChanged attaches one forwarding handler to the underlying
 * characteristic only while a subscriber exists.
 */
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using Serilog;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace SyreVan.LakeLib.Desktop.Bluetooth
{
    public class SLGattCharacteristic : ISLGattCharacteristic
    {
        private readonly ILogger _logger;

        private readonly GattCharacteristic _characteristic;

        // Whether the handler is attached to the underlying characteristic's ValueChanged event
        private bool _valueChangedHandlerAttached = false;
        /// <summary>
        /// Guards the attached flag so that concurrent subscribe and unsubscribe calls cannot
        /// attach the native handler twice or detach it when it is not attached.
        /// </summary>
        private readonly object _valueChangedHandlerLock = new();

        public SLGattCharacteristic(GattCharacteristic characteristic, ILogger logger)
        {
            _characteristic = characteristic;
            _logger = logger;
        }

        /// <summary>
        /// Returns null instead of throwing when the read status is not Success or no value comes
        /// back, and decodes the whole buffer with the DataReader's default encoding.
        /// </summary>
        public async Task<string> ReadStringAsync()
        {
            var result = await _characteristic.ReadValueAsync();
            if (result.Status != GattCommunicationStatus.Success || result.Value == null)
            {
                _logger.Error("Failed read from gatt characteristic, status:{Status}", result.Status);
                return null;
            }

            using var reader = DataReader.FromBuffer(result.Value);
            return reader.ReadString(result.Value.Length);
        }

        /// <summary>
        /// Uses the same failure contract as ReadStringAsync, with null on a failed read, but
        /// returns the raw bytes undecoded.
        /// </summary>
        public async Task<byte[]> ReadBytesAsync()
        {
            var result = await _characteristic.ReadValueAsync();
            if (result.Status != GattCommunicationStatus.Success || result.Value == null)
            {
                _logger.Error("Failed read from gatt characteristic, status:{Status}", result.Status);
                return null;
            }

            return result.Value.ToBytes();
        }

        /// <summary>
        /// The withResponse flag selects the WinRT write option. False is returned for a
        /// non-Success status and also for any exception caught by the helper.
        /// </summary>
        public async Task<bool> WriteValueAsync(byte[] data, bool withResponse = true)
        {
            return await TryWriteValueAsync(data, async buffer =>
            {
                var result = await _characteristic.WriteValueAsync(buffer,
                    withResponse ? GattWriteOption.WriteWithResponse : GattWriteOption.WriteWithoutResponse);
                if (result != GattCommunicationStatus.Success)
                {
                    _logger.Error("Failed write to gatt characteristic, status:{Status}", result);
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Uses the write call that returns a result object, so a failure log can include the
        /// protocol error description as well as the status.
        /// </summary>
        public async Task<bool> WriteValueWithResultAsync(byte[] data)
        {
            return await TryWriteValueAsync(data, async buffer =>
            {
                var result = await _characteristic.WriteValueWithResultAsync(buffer);
                if (result.Status != GattCommunicationStatus.Success)
                {
                    _logger.Error("Failed write to gatt characteristic, status:{Status} error:{Error}",
                        result.Status, result.GetProtocolErrorDescription());
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Builds the buffer and runs the caller's write inside one try block, so an exception from
        /// either step is logged and becomes false, and callers never see it thrown.
        /// </summary>
        private async Task<bool> TryWriteValueAsync(byte[] data, Func<IBuffer, Task<bool>> writeFunc)
        {
            try
            {
                using var dataWriter = new DataWriter();
                dataWriter.WriteBytes(data);

                // Detaching hands the buffer out of the writer, so it stays usable after the using
                // declaration disposes the writer.
                var buffer = dataWriter.DetachBuffer();
                return await writeFunc(buffer);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed write to gatt characteristic");
                return false;
            }
        }

        /// <summary>
        /// Reads the configuration descriptor first and returns true without writing when
        /// notifications are already enabled. It does not subscribe to any values; callers attach
        /// to ValueChanged separately.
        /// </summary>
        public async Task<bool> RegisterForNotifications()
        {
            // Check if already registered
            var result = await _characteristic.ReadClientCharacteristicConfigurationDescriptorAsync();
            bool alreadyRegistered = result.ClientCharacteristicConfigurationDescriptor == 
                GattClientCharacteristicConfigurationDescriptorValue.Notify;

            if (alreadyRegistered)
            {
                return true;
            }

            // Register
            var value = GattClientCharacteristicConfigurationDescriptorValue.Notify;
            var status = await _characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(value);
            if (status != GattCommunicationStatus.Success)
            {
                _logger.Error("Failed to setup \"{Id}\" for notifications, status:{Status}", _characteristic.Uuid,
                    status);
            }

            return status == GattCommunicationStatus.Success;
        }

        /// <summary>
        /// Backing delegate for the public event; each add or remove updates it first, then
        /// reconciles the native subscription.
        /// </summary>
        private event EventHandler<SLGattValueChangedEventArgs> _valueChanged;
        public event EventHandler<SLGattValueChangedEventArgs> ValueChanged
        {
            add 
            { 
                _valueChanged += value;
                UpdateValueChangedHandler();
            }
            remove 
            { 
                _valueChanged -= value;
                UpdateValueChangedHandler();
            }
        }

        /// <summary>
        /// Attaches when the first subscriber arrives and detaches when the last one leaves. The
        /// flag makes a second subscriber a no-op, because the delegate is already non-null and the
        /// handler is already attached.
        /// </summary>
        private void UpdateValueChangedHandler()
        {
            lock (_valueChangedHandlerLock)
            {
                if (_valueChanged != null && !_valueChangedHandlerAttached)
                {
                    _characteristic.ValueChanged += OnCharacteristicValueChanged;
                    _valueChangedHandlerAttached = true;
                }
                else if (_valueChanged == null && _valueChangedHandlerAttached)
                {
                    _characteristic.ValueChanged -= OnCharacteristicValueChanged;
                    _valueChangedHandlerAttached = false;
                }
            }
        }

        /// <summary>
        /// Copies each notification into a new byte array and raises the event with this wrapper as
        /// sender. The null-conditional call tolerates all subscribers having been removed.
        /// </summary>
        private void OnCharacteristicValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            _valueChanged?.Invoke(this, new SLGattValueChangedEventArgs(args.CharacteristicValue.ToBytes()));
        }

        private class GattDataWriter : DisposableBase
        {
            private readonly DataWriter _dataWriter;

            public GattDataWriter(byte[] data)
            {
                _dataWriter = AddDisposable(new DataWriter());
                _dataWriter.WriteBytes(data);
            }

            public IBuffer GetBuffer()
            {
                return _dataWriter.DetachBuffer();
            }
        }
    }
}
