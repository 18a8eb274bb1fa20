/*
 * Pairs the current firmware image info with an optional newer one. The attribute tells the
 * compiler that Update is non-null whenever UpdateAvailable is true.
 */
using System.Diagnostics.CodeAnalysis;
using SyreVan.EriskayLib.MCUmgr;

namespace SyreVan.EriskayLib.Framework;

public class FirmwareUpdateInfo(FirmwareImageInfo current, FirmwareImageInfo? update = null)
{
  public FirmwareImageInfo? Current { get; } = current;
  public FirmwareImageInfo? Update { get; } = update;
  
  [MemberNotNullWhen(true, nameof(Update))]
  public bool UpdateAvailable => Update != null;
}
