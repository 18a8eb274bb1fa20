/*
 * Tests the firmware path end to end against mcumgr and a sysfs tree kept in a temp folder. Images
 * are built byte by byte in the MCUboot layout, then read and checked, uploaded and confirmed, and
 * mcumgr's text output is parsed. The constructor points the two environment variables into the
 * test's folder, and Dispose clears them and deletes the folder.
 */
using System.Buffers.Binary;
using System.Security.Cryptography;
using SyreVan.EriskayLib.FirmwareImage;
using SyreVan.EriskayLib.MCUmgr;

namespace SyreVan.EriskayLib.Tests;

/// <summary>
/// The firmware update over mcumgr (stubs/mcumgr, run from the test's folder) on the serial port that
/// the WMI stand-in finds in a sysfs tree of the test's own. Both settings are process-wide, so these
/// tests stay in this one class.
/// </summary>
public sealed class FirmwareTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own folder and its own mcumgr
    /// state.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("eriskay").FullName;

    public FirmwareTests()
    {
        Environment.SetEnvironmentVariable("MCUMGR_STATE_DIR", Path.Combine(_folder, "mcumgr"));
        Environment.SetEnvironmentVariable("SYSFS_PATH", Path.Combine(_folder, "sys"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("MCUMGR_STATE_DIR", null);
        Environment.SetEnvironmentVariable("SYSFS_PATH", null);
        Directory.Delete(_folder, true);
    }

    /// <summary>A USB serial port in the sysfs tree, as the kernel lists a CDC ACM interface.</summary>
    private void PlugSerialPort(string tty, string vendorId, string productId)
    {
        // The device directory holds the USB ids the service matches; the interface directory
        // below it is what the tty class entry links to.
        var usbDevice = Directory.CreateDirectory(Path.Combine(_folder, "sys", "devices", "usb1", tty)).FullName;
        File.WriteAllText(Path.Combine(usbDevice, "idVendor"), vendorId + "\n");
        File.WriteAllText(Path.Combine(usbDevice, "idProduct"), productId + "\n");
        var usbInterface = Directory.CreateDirectory(Path.Combine(usbDevice, "1-1:1.0")).FullName;
        File.WriteAllText(Path.Combine(usbInterface, "bInterfaceNumber"), "00\n");
        var ttyClass = Directory.CreateDirectory(Path.Combine(_folder, "sys", "class", "tty", tty)).FullName;
        // The device link ties the tty name to a USB interface whose parent directory holds
        // idVendor and idProduct.
        Directory.CreateSymbolicLink(Path.Combine(ttyClass, "device"), usbInterface);
    }

    private string WriteImage(byte[] image)
    {
        var path = Path.Combine(_folder, $"eriskay-{Guid.NewGuid():N}.bin");
        File.WriteAllBytes(path, image);
        return path;
    }

    /// <summary>An MCUboot image: 32-byte header, payload, TLV area with the SHA-256 of header and payload.</summary>
    private static byte[] McuBootImage(Version version, int payloadLength, int seed = 1, IEnumerable<(byte Type, byte[] Data)>? tlvs = null)
    {
        var image = new byte[32 + payloadLength];
        // Little-endian header fields: magic at 0, header size 32 at 8, payload size at 12, and
        // the version at 20: major and minor bytes, a 16-bit third part from Build and a 32-bit
        // fourth from Revision.
        BinaryPrimitives.WriteUInt32LittleEndian(image, 0x96f3b83d);
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(8), 32);
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(12), (uint)payloadLength);
        image[20] = (byte)version.Major;
        image[21] = (byte)version.Minor;
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(22), (ushort)version.Build);
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(24), (uint)version.Revision);
        // A seeded generator keeps the payload, and so its hash, the same on every run.
        new Random(seed).NextBytes(image.AsSpan(32));
        // The default hash is taken before any TLV bytes are added, so it covers only the header
        // and payload.
        tlvs ??= [(0x10, SHA256.HashData(image))];
        // Each TLV is a type byte, a zero byte, a 16-bit little-endian length, then the data.
        var area = tlvs.SelectMany(t => new byte[] { t.Type, 0, (byte)t.Data.Length, (byte)(t.Data.Length >> 8) }.Concat(t.Data)).ToArray();
        var info = new byte[4];
        BinaryPrimitives.WriteUInt16LittleEndian(info, 0x6907);
        // The info length counts its own 4 bytes: with one 32-byte hash TLV the area is 36 bytes,
        // so this field holds 40.
        BinaryPrimitives.WriteUInt16LittleEndian(info.AsSpan(2), (ushort)(4 + area.Length));
        return [.. image, .. info, .. area];
    }

    [Fact]
    public async Task UpdateFirmware_UploadsTestsResetsAndConfirmsTheImage()
    {
        // A port with these USB ids is taken as the device; the last of the update tests shows
        // that another pair yields no image.
        PlugSerialPort("ttyACM3", "3706", "1001");
        var image = McuBootImage(new Version(1, 2, 3, 4), 3000);
        var path = WriteImage(image);
        var service = new EriskayService();

        var current = await service.GetCurrentFirmwareImageInfo();
        Assert.Equal((new Version(1, 0, 0), ImageFlags.Installed), (current!.Version, current.Flags));
        var update = await service.GetFirmwareUpdateInfo(path);
        Assert.True(update!.UpdateAvailable);
        Assert.Equal(new Version(1, 2, 3, 4), update.Update.Version);

        var progress = new List<FirmwareUpdateProgress>();
        Assert.True(await service.UpdateFirmware(path, progress.Add));

        var installed = await service.GetCurrentFirmwareImageInfo();
        // The installed hash covers header plus payload, 32 + 3000 = 3032 bytes, and not the TLVs.
        Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(image.AsSpan(0, 3032))), installed!.Hash);
        Assert.Equal(ImageFlags.Installed, installed.Flags);
        Assert.Equal(new Version(1, 2, 3, 4), installed.Version);
        Assert.Contains(progress, p => p.Upload is > 0 and < 1);
        Assert.Equal((1.0, 1.0), (progress[^1].Upload, progress[^1].Update));
        Assert.False((await service.GetFirmwareUpdateInfo(path))!.UpdateAvailable);
    }

    [Fact]
    public async Task UpdateFirmware_ConfirmsAnUnconfirmedRunningImageAndGoesOn()
    {
        PlugSerialPort("ttyACM3", "3706", "1001");
        var service = new EriskayService();
        await service.GetCurrentFirmwareImageInfo();
        var state = Directory.GetFiles(Path.Combine(_folder, "mcumgr"), "device-*.json").Single();
        // Dropping the confirmed flag from mcumgr's device state file leaves the running image
        // unconfirmed before the update starts.
        File.WriteAllText(state, File.ReadAllText(state).Replace(",\"confirmed\"", ""));

        Assert.True(await service.UpdateFirmware(WriteImage(McuBootImage(new Version(1, 2, 3, 4), 3000))));
    }

    [Fact]
    public async Task UpdateFirmware_WithoutTheDevicesSerialPortFindsNoImage()
    {
        PlugSerialPort("ttyACM0", "2341", "0043");

        Assert.Null(await new EriskayService().GetCurrentFirmwareImageInfo());
    }

    [Fact]
    public void FirmwareImage_IsReadWithItsVersionAndCheckedAgainstItsHashTlv()
    {
        var image = McuBootImage(new Version(2, 1, 7, 0), 100);
        Assert.True(ImageInfo.ReadFromFile(WriteImage(image), out var info));
        Assert.Equal(new Version(2, 1, 7, 0), info!.Header.Version);
        // The hash covers 32 + 100 = 132 bytes.
        Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(image.AsSpan(0, 132))), info.Hash);

        var corrupted = image.ToArray();
        // Byte 40 lies in the payload, so the hash TLV no longer matches.
        corrupted[40] ^= 1;
        Assert.False(ImageInfo.ReadFromFile(WriteImage(corrupted), out _));
        var badMagic = image.ToArray();
        badMagic[0] = 0;
        Assert.False(ImageInfo.ReadFromFile(WriteImage(badMagic), out _));
        // Cut short by one byte, the TLV area falls short of its stated length.
        Assert.False(ImageInfo.ReadFromFile(WriteImage(image[..^1]), out _));
        // An image with only a type 0x01 TLV and no 0x10 hash is rejected.
        Assert.False(ImageInfo.ReadFromFile(WriteImage(McuBootImage(new Version(1, 0), 100, tlvs: [(0x01, new byte[32])])), out _));

        var withKeyHash = McuBootImage(new Version(2, 1, 7, 0), 100, tlvs: [(0x01, new byte[32]), (0x10, SHA256.HashData(image.AsSpan(0, 132)))]);
        // With both TLVs present, the 0x10 entry supplies the hash and the other type is passed
        // over.
        Assert.True(ImageInfo.ReadFromFile(WriteImage(withKeyHash), out var keyed));
        Assert.Equal(info.Hash, keyed!.Hash);
    }

    [Fact]
    public void McuMgrOutput_ImageListingAndUploadProgressAreParsed()
    {
        // Two slots of image 0, then a trailing status line that adds no image.
        var images = FirmwareImageInfo.ParseFromText([
            "Images:",
            " image=0 slot=0",
            "    version: 1.0.0",
            "    bootable: true",
            "    flags: active confirmed",
            "    hash: aa11",
            " image=0 slot=1",
            "    version: 1.2.0",
            "    bootable: false",
            "    flags: pending",
            "    hash: bb22",
            "Split status: N/A (0)"]);

        // "active confirmed" becomes Installed and "pending" becomes Pending.
        Assert.Equal([("aa11", ImageFlags.Installed, true), ("bb22", ImageFlags.Pending, false)],
            images.Select(i => (i.Hash, i.Flags, i.Bootable!.Value)));
        Assert.Equal(new Version(1, 2, 0), images[1].Version);

        Assert.True(ImageUploadStatus.TryParse("1.50 KiB / 3.00 KiB 50.00%", out var status));
        // Sizes stay in KiB as printed: 1.50 and 3.00 KiB give 1.5 and 3.0.
        Assert.Equal((1.5, 3.0, 50.0), (status!.UploadProgress, status.TotalBytesToUpload, status.Percent));
        Assert.False(ImageUploadStatus.TryParse("Done", out _));
    }
}
