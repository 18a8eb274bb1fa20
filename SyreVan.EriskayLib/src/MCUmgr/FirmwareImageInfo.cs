/*
 * Turns text output that lists firmware images into FirmwareImageInfo objects, or builds one from
 * a parsed binary image. ParseFromText walks the lines. A line matching "image=N slot=N" closes
 * the current block and starts a new property dictionary, and each following "name: value" line
 * adds an entry to it. TryParseDictionary turns each finished dictionary into an object and drops
 * any block that has no hash.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using SyreVan.EriskayLib.FirmwareImage;

namespace SyreVan.EriskayLib.MCUmgr;

public class FirmwareImageInfo
{
    public string Hash { get; }
    public ImageFlags Flags { get; }
    public bool? Bootable { get; private init; }
    public Version? Version { get; private init; }

    public FirmwareImageInfo(ImageFlags flags, string hash)
    {
        Flags = flags;
        Hash = hash;
    }

    internal static List<FirmwareImageInfo> ParseFromText(List<string> lines)
    {
        var list = new List<FirmwareImageInfo>();
        Dictionary<string, string>? properties = null;

        foreach (var line in lines)
        {
            // Before the first header the dictionary is null, so nothing is added, and lines above
            // the first header are skipped by the else-if below.
            if (new Regex(".*image=\\d+\\sslot=\\d+").Match(line).Success)
            {
                if (TryParseDictionary(properties, out var imageInfo))
                    list.Add(imageInfo);

                properties = new();
            }
            else if (properties != null)
            {
                // If a key repeats within one block, the later value replaces the earlier one.
                if (TryParseProperty(line, out string key, out string value))
                    properties[key] = value;
            }
        }

        // Last image in the list won't have a finishing line built in, so we need to finish it off
        if (TryParseDictionary(properties, out var info))
            list.Add(info);

        return list;
    }

    /// <summary>
    /// Images built from a binary file get no flags and leave Bootable null.
    /// </summary>
    internal static FirmwareImageInfo FromBinaryFileImage(ImageInfo image) => new(ImageFlags.None, image.Hash)
    {
        Version = image.Header.Version
    };

    private static bool TryParseProperty(string input,
        [NotNullWhen(true)] out string key, [NotNullWhen(true)] out string value)
    {
        // The name group is greedy, so the split falls at the last ": " in the line. For example,
        // "  version: 1.2.3" gives key "version" and value "1.2.3".
        var match = new Regex("\\s*(?<name>.+):\\s(?<value>.+)").Match(input);

        var success = match.Success && match.Groups.ContainsKey("name") && match.Groups.ContainsKey("value");

        key = success ? match.Groups["name"].Value : null!;
        value = success ? match.Groups["value"].Value : null!;

        return success;
    }

    private static bool TryParseDictionary(
        Dictionary<string, string>? properties,
        [NotNullWhen(true)] out FirmwareImageInfo? imageInfo)
    {
        imageInfo = null;

        if (properties == null)
            return false;

        var flags = ImageFlags.None;
        // Keys are looked up as the lowercased property names "flags", "hash", "version" and
        // "bootable", and the dictionary compares them case-sensitively.
        if (properties.TryGetValue(nameof(Flags).ToLower(), out var flagsList))
        {
            // The flag words are split on single spaces, and each word is matched to an enum name
            // ignoring case. An empty or unknown word ORs in None, so it adds nothing.
            foreach (var flag in
                     from s in flagsList.Split(' ')
                     select s.Trim())
            {
                flags |= (Enum.TryParse(flag, true, out ImageFlags mappedFlag) ? mappedFlag : ImageFlags.None);
            }
        }

        // A block without a hash yields no object, whatever else it holds.
        if (!properties.TryGetValue(nameof(Hash).ToLower(), out var hash))
            return false;

        // Version and Bootable stay null when they are missing or cannot be parsed.
        imageInfo = new(flags, hash)
        {
            Version = properties.TryGetValue(nameof(Version).ToLower(), out var version) &&
                      System.Version.TryParse(version, out var mappedVersion)
                ? mappedVersion
                : null,

            Bootable = properties.TryGetValue(nameof(Bootable).ToLower(), out var bootable) &&
                       bool.TryParse(bootable, out var mappedBootable)
                ? mappedBootable
                : null
        };

        return true;
    }
}
