/*
 * Carries one overall firmware-update progress value for update callbacks.
 */
namespace SyreVan.LakeLib.Model;

public class FirmwareUpdateProgress
{
    public double Progress { get; }

    public FirmwareUpdateProgress(double progres)
    {
        Progress = progres;
    }
}
