/*
 * Stands in for the 32feet.NET 3.x device members SetServiceState(service, state, throwOnError)
 * and GetServiceRecords(uuid). 4.2.5 sets a service's state without the choice to throw, and lists
 * a device's services by their RFCOMM service classes (the channel OBEX services run on); each
 * class is given back as a service record holding its service class ID list.
 */
using System;
using System.Linq;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Bluetooth.AttributeIds;
using InTheHand.Net.Bluetooth.Sdp;

namespace InTheHand.Net.Sockets
{
    public static class BluetoothDeviceInfoExtensions
    {
        public static void SetServiceState(this BluetoothDeviceInfo device, Guid service, bool state, bool throwOnError)
        {
            try
            {
                device.SetServiceState(service, state);
            }
            catch when (!throwOnError)
            {
            }
        }

        public static ServiceRecord[] GetServiceRecords(this BluetoothDeviceInfo device, Guid service)
        {
            if (service != BluetoothProtocol.ObexProtocol && service != BluetoothProtocol.RFCommProtocol)
                throw new NotSupportedException($"Service records can be listed by the RFCOMM and OBEX protocols only, not by {service}");

            return device.GetRfcommServicesAsync(false).GetAwaiter().GetResult()
                .Select(serviceClass => new ServiceRecord(new ServiceAttribute(UniversalAttributeId.ServiceClassIdList,
                    new ServiceElement(ElementType.ElementSequence, new ServiceElement(ElementType.Uuid128, serviceClass)))))
                .ToArray();
        }
    }
}
