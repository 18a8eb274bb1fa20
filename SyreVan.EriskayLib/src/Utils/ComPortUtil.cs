/*
 * Finds the serial port name of a USB device on Windows by querying WMI Win32_PnPEntity entries of
 * one device class. It matches each entry's DeviceID against the vendor, product and interface 00
 * string, then extracts the port name from the parentheses in the entry's Name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Management.Infrastructure;

namespace SyreVan.EriskayLib.Utils;

public static class ComPortUtil
{
    private const string ComPortId = "comPort";
    private const string ClassGuid = "{4d36e978-e325-11ce-bfc1-08002be10318}";
    private const string WmiQuery = $"SELECT Name, DeviceID FROM Win32_PnPEntity WHERE ClassGuid=\"{ClassGuid}\"";

    private static bool TryParseCOMPortFromName(string name, [NotNullWhen(true)] out string? comPort)
    {
        // Greedy matching captures the text between the last "(" and the last ")", so "USB Serial
        // Device (COM7)" yields "COM7".
        var comPortPattern = new Regex($@".*\((?<{ComPortId}>.*)\)");
        var match = comPortPattern.Match(name);
        comPort = match.Success ? match.Groups[ComPortId].Value : null;
        return !string.IsNullOrWhiteSpace(comPort);
    }

    public static bool FindComPort([NotNullWhen(true)] out string? comPort, int vendorId, int productId)
    {
        // For example, vendorId 0x1234 and productId 0xAB gives "VID_1234&PID_00AB&MI_00", which
        // is matched as a substring of the DeviceID.
        var vidPidQuery = $"VID_{vendorId:X4}&PID_{productId:X4}&MI_00";
        using var session = CimSession.Create(null);
        var devices = session.QueryInstances(@"root\CIMV2", "WQL", WmiQuery).ToList();
        try
        {
            foreach (var device in devices)
            {
                var deviceId = device.CimInstanceProperties["DeviceID"]?.Value as string;
                if (deviceId != null && deviceId.Contains(vidPidQuery))
                {
                    var nameProp = device.CimInstanceProperties["Name"]?.Value as string;
                    if (nameProp != null)
                    {
                        if (TryParseCOMPortFromName(nameProp, out comPort))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        finally
        {
            // Runs even on the early return, so every queried instance is disposed.
            devices.ForEach(d => d.Dispose());
        }
        comPort = null;
        return false;
    }
}
