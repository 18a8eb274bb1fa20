using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System;
using System.Linq;

namespace SyreVan.GridPhone.Utils;

public static class ServiceRecordExtensions
{
    private static readonly Guid _iosMessageAccessServiceGuid = new Guid("4F491132-0000-1000-8000-00805F9B34FB");

    public static bool HasIOSMessageService(this BluetoothDeviceInfo device)
    {
        try
        {
            var obexServiceRecords = device.GetServiceRecords(BluetoothService.ObexProtocol).ToList();
            foreach (var serviceRecords in obexServiceRecords)
            {
                var serviceClassIdList = serviceRecords.FirstOrDefault(r => r.Id == UniversalAttributeId.ServiceClassIdList);
                var serviceGuid = serviceClassIdList?.Value?.GetValueAsElementArray().FirstOrDefault()?.GetValueAsGuid();
                if (serviceGuid == _iosMessageAccessServiceGuid)
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Instance.Warn($"Failed to get phone serivce records - {ex}");

        }

        return false;
    }

    public static Guid? GetValueAsGuid(this ServiceElement element) => element.ElementType switch
    {
        ElementType.UInt16 => BluetoothService.CreateBluetoothUuid((ushort)element.Value!),
        ElementType.UInt32 => BluetoothService.CreateBluetoothUuid((uint)element.Value!),
        ElementType.Int16 => BluetoothService.CreateBluetoothUuid((short)element.Value!),
        ElementType.Int32 => BluetoothService.CreateBluetoothUuid((int)element.Value!),
        ElementType.Uuid16 or ElementType.Uuid32 or ElementType.Uuid128 => element.GetValueAsUuid(),
        _ => null
    };
}
