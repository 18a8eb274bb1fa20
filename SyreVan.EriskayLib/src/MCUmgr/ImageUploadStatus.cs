/*
 * Reads one upload progress line into the amount sent, the total and the percent. The regex
 * captures three numbers. Each of the first two is followed by "B" or "KiB", with " / " between
 * them. TryParse returns a status only when all three numbers parse.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyreVan.EriskayLib.MCUmgr;

public class ImageUploadStatus
{
    private const string ProgressKey = "progress";
    private const string TotalKey = "total";
    private const string PercentKey = "percent";

    /// <summary>
    /// The unit text is matched but not captured, so each value is stored as the number printed.
    /// For example, "512 B / 2048 B 25" gives 512, 2048 and 25.
    /// </summary>
    private static readonly string _regexStr = $"(?<{ProgressKey}>\\d+.?\\d*)\\s(B|KiB)\\s\\/\\s" +
                                               $"(?<{TotalKey}>\\d+.?\\d*)\\s(B|KiB)\\s*" +
                                               $"(?<{PercentKey}>\\d+.?\\d*)";

    private static readonly Regex _uploadStatusRegex = new(_regexStr, RegexOptions.Compiled);
    public double UploadProgress { get; private set; }
    public double TotalBytesToUpload { get; private set; }
    public double Percent { get; private set; }

    private ImageUploadStatus(double uploadProgress, double totalBytesToUpload, double percent)
    {
        UploadProgress = uploadProgress;
        TotalBytesToUpload = totalBytesToUpload;
        Percent = percent;
    }

    public static bool TryParse(string line, [NotNullWhen(true)] out ImageUploadStatus? status)
    {
        var match = _uploadStatusRegex.Match(line);

        // Attempt to parse all the required values.  If any are empty return false
        var list = match.Success
            ? new[] { ProgressKey, TotalKey, PercentKey }.Select(k => TryParseDouble(match, k))?.Where(v => v.HasValue)
                .Select(v => v!.Value)
                .ToList()
            : null;

        // Any group that fails to parse is filtered out, so fewer than three values means the line
        // is rejected.
        if (list is not { Count: 3 })
        {
            status = null;
            return false;
        }

        status = new(list[0], list[1], list[2]);
        return true;
    }

    private static double? TryParseDouble(Match match, string key)
    {
        if (!match.Groups.ContainsKey(key))
            return null;

        // Invariant culture makes "." the decimal separator on every machine. AllowThousands also
        // accepts comma group separators.
        if (!double.TryParse(match.Groups[key].Value, NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture, out double val))
            return null;

        return val;
    }

    public override string ToString()
    {
        return $"UploadStatus: {UploadProgress}/{TotalBytesToUpload} bytes, {Percent}%";
    }
}
