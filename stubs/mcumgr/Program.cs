/*
 * Stand-in for the mcumgr command-line tool and the device it reaches over its serial link: the
 * Eriskay microcontroller's image manager under MCUboot. Connection profiles and each device's two
 * image slots are kept in files under MCUMGR_STATE_DIR (else ~/.mcumgr-sim). It takes the commands
 * the program runs: conn add, image list, image upload, image test, image confirm and reset. An
 * upload is checked as the bootloader checks it (header magic, TLV area, SHA-256 of header and
 * payload) and goes to slot 1; reset swaps a tested image into slot 0, where it runs unconfirmed
 * until confirmed. The device is off the link for a moment while it resets.
 */
using System.Buffers.Binary;
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

// Runs one mcumgr command against a simulated device. The profile named by -c gives a dev port,
// and that port names the JSON file that holds the device's slots and reset time. The command
// changes them, and the file is saved only when the command succeeds. Any failure prints "Error:"
// and exits with 1.
var stateDir = Environment.GetEnvironmentVariable("MCUMGR_STATE_DIR")
               ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mcumgr-sim");
Directory.CreateDirectory(stateDir);
var profilesFile = Path.Combine(stateDir, "profiles.json");
var profiles = File.Exists(profilesFile)
    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(profilesFile))!
    : new Dictionary<string, string>();

try
{
    return Run(args.ToList());
}
catch (McuMgrException e)
{
    Console.WriteLine($"Error: {e.Message}");
    return 1;
}

int Run(List<string> arguments)
{
    if (arguments is ["conn", "add", var name, .. var settings])
    {
        var connString = settings.FirstOrDefault(s => s.StartsWith("connstring="))?["connstring=".Length..]
                         ?? throw new McuMgrException("connstring required");
        profiles[name] = connString;
        File.WriteAllText(profilesFile, JsonSerializer.Serialize(profiles));
        Console.WriteLine($"Connection profile {name} successfully added");
        return 0;
    }

    if (arguments is not ["-c", var profile, .. var command])
    {
        throw new McuMgrException("no connection profile given (-c)");
    }
    if (!profiles.TryGetValue(profile, out var connection))
    {
        throw new McuMgrException($"Unknown connection profile: {profile}");
    }
    // Only dev of the connection string is used here, and only to pick the state file. The real
    // tool opens that serial port with the other settings, such as baud, which this stub ignores.
    var port = connection.Split(',').Select(p => p.Split('=')).FirstOrDefault(p => p[0] == "dev")?[1]
               ?? throw new McuMgrException("connstring has no dev");
    var device = Device.Load(Path.Combine(stateDir, "device-" + string.Concat(port.Select(c => char.IsLetterOrDigit(c) ? c : '_')) + ".json"));
    if (DateTime.UtcNow < device.ResetUntil)
    {
        throw new McuMgrException("NMP timeout");
    }

    switch (command)
    {
        case ["image", "list"]:
            Console.WriteLine("Images:");
            for (var i = 0; i < device.Slots.Count; i++)
            {
                var slot = device.Slots[i];
                Console.WriteLine($" image=0 slot={i}");
                Console.WriteLine($"    version: {slot.Version}");
                Console.WriteLine("    bootable: true");
                Console.WriteLine($"    flags: {string.Join(" ", slot.Flags)}");
                Console.WriteLine($"    hash: {slot.Hash}");
            }
            Console.WriteLine("Split status: N/A (0)");
            break;
        case ["image", "upload", .. var options] when options.LastOrDefault() is { } file:
            var image = Validate(File.ReadAllBytes(file));
            // Progress is printed in 512-byte steps without sending anything, where the real tool
            // writes the image to the device over the link.
            for (var sent = 0; sent < image.Size;)
            {
                sent = Math.Min(image.Size, sent + 512);
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} B / {1} B {2:0.00}%", sent, image.Size, 100.0 * sent / image.Size));
            }
            device.Slots.RemoveRange(1, device.Slots.Count - 1);
            device.Slots.Add(new Slot(image.Version, image.Hash, []));
            Console.WriteLine("Done");
            break;
        case ["image", "test", var hash]:
            var tested = device.Slots.Skip(1).FirstOrDefault(s => s.Hash == hash) ?? throw new McuMgrException("no such image in slot 1");
            tested.Flags = ["pending"];
            break;
        case ["image", "confirm", .. var hashes]:
            var confirmed = hashes is [var h] ? device.Slots.FirstOrDefault(s => s.Hash == h) : device.Slots[0];
            if (confirmed == null)
            {
                throw new McuMgrException("no such image");
            }
            confirmed.Flags = confirmed == device.Slots[0] ? ["active", "confirmed"] : ["pending", "permanent"];
            break;
        case ["reset"]:
            if (device.Slots.Count > 1 && device.Slots[1].Flags.Contains("pending"))
            {
                var permanent = device.Slots[1].Flags.Contains("permanent");
                (device.Slots[0], device.Slots[1]) = (device.Slots[1], device.Slots[0]);
                device.Slots[0].Flags = permanent ? ["active", "confirmed"] : ["active"];
                device.Slots[1].Flags = [];
            }
            device.ResetUntil = DateTime.UtcNow.AddSeconds(1);
            Console.WriteLine("Done");
            break;
        default:
            throw new McuMgrException($"unknown command: {string.Join(" ", command)}");
    }
    device.Save();
    return 0;
}

static (string Version, string Hash, int Size) Validate(byte[] data)
{
    if (data.Length < 32 || BinaryPrimitives.ReadUInt32LittleEndian(data) != 0x96f3b83d)
    {
        throw new McuMgrException("not an MCUboot image");
    }
    var headerSize = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(8));
    var imageSize = (int)BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(12));
    var version = $"{data[20]}.{data[21]}.{BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(22))}";
    var build = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(24));
    var tlvs = headerSize + imageSize;
    if (data.Length < tlvs + 4 || BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(tlvs)) != 0x6907)
    {
        throw new McuMgrException("no TLV area after the image");
    }
    var end = tlvs + BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(tlvs + 2));
    for (var at = tlvs + 4; at + 4 <= end; at += 4 + BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(at + 2)))
    {
        if (data[at] == 0x10)
        {
            var hash = data.AsSpan(at + 4, 32).ToArray();
            if (!SHA256.HashData(data.AsSpan(0, tlvs)).SequenceEqual(hash))
            {
                throw new McuMgrException("image hash does not match its SHA256 TLV");
            }
            return (build == 0 ? version : $"{version}.{build}", Convert.ToHexStringLower(hash), data.Length);
        }
    }
    throw new McuMgrException("image has no SHA256 TLV");
}

internal sealed class McuMgrException(string message) : Exception(message);

internal sealed class Slot(string version, string hash, List<string> flags)
{
    public string Version { get; set; } = version;
    public string Hash { get; set; } = hash;
    public List<string> Flags { get; set; } = flags;
}

internal sealed class Device
{
    private string _file = "";

    /// <summary>Slot 0 holds the running image; as shipped, firmware 1.0.0.</summary>
    public List<Slot> Slots { get; set; } = [new("1.0.0", Convert.ToHexStringLower(SHA256.HashData("factory image 1.0.0"u8)), ["active", "confirmed"])];
    public DateTime ResetUntil { get; set; }

    public static Device Load(string file)
    {
        var device = File.Exists(file) ? JsonSerializer.Deserialize<Device>(File.ReadAllText(file))! : new Device();
        device._file = file;
        return device;
    }

    public void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(this));
}
