namespace SyreVan.Grids.Grid3.Framework.Platform
{
	using System;
	using System.Threading.Tasks;

	/// <summary>
	/// Defines a mechanism that collects information that can uniquely identify a device.
	/// </summary>
	public interface IDeviceInformation
	{
		string SerialNumber { get; }

		string ProductIdentifier { get; }

		/// <summary>
		/// Gets the device's firmware version.
		/// </summary>
		Task<Version> GetDeviceFirmwareVersion();
	}
}
