/*
 * Wraps a platform GATT service and resolves its characteristics by UUID, returning each match as
 * a characteristic wrapper that shares this service's logger. Lookup first checks the
 * characteristics the service already holds before asking the device, and a failed lookup logs the
 * caller and returns null.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using Serilog;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace SyreVan.LakeLib.Desktop.Bluetooth
{
    public class SLBluetoothService : ISLBluetoothService
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly GattDeviceService _service;

        #endregion
        #region Properties

        public Guid Uuid => _service.Uuid;

        #endregion
        #region Construction

        public SLBluetoothService(GattDeviceService service, ILogger logger)
        {
            _service = service;
            _logger = logger;
        }

        #endregion
        #region Methods

        /// <summary>
        /// The caller parameter is filled by the compiler with the calling member's name unless
        /// given, and is used only in the error log.
        /// </summary>
        public async Task<ISLGattCharacteristic> GetCharacteristic(Guid characteristicId, [CallerMemberName] string caller = null)
        {
            var characteristic = _service.GetAllCharacteristics().FirstOrDefault(c => c.Uuid == characteristicId);
            if (characteristic == null)
            {
                // Reached only when the local list lacks the UUID; the full characteristic list is
                // fetched and then filtered here, not queried by UUID.
                var result = await _service.GetCharacteristicsAsync();
                characteristic = result.Characteristics.FirstOrDefault(c => c.Uuid == characteristicId);
                // Failure covers a non-success status as well as a successful query whose list
                // lacks the UUID.
                if (result.Status != GattCommunicationStatus.Success || characteristic == null)
                {
                    _logger.Error("Failed to find service characteristics for {Caller}, status:{Status}, error:{Error}", caller, result.Status, result.ProtocolError);
                    return null;
                }
            }

            return new SLGattCharacteristic(characteristic, _logger);
        }

        #endregion
    }
}
