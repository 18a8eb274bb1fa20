/*
 * Holds one battery's name, status and charge, and derives a flag band from the charge.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class BatteryInfo
{
    public string Name { get; }

    public BatteryStatus Status { get; }

    public BatteryFlag BatteryFlag { get; }

    public ushort BatteryLifePercent { get; }

    public BatteryInfo(string name, BatteryStatus status, ushort batteryLifePercent)
    {
        Name = name;
        Status = status;
        BatteryLifePercent = batteryLifePercent;

        // Bands are: above 66 is High, 34–66 is None, 6–33 is Low, and 5 or less is Critical. For
        // example, 50 gives None.
        BatteryFlag = batteryLifePercent > 66 ? BatteryFlag.High 
                                              : batteryLifePercent > 33 ? BatteryFlag.None
                                              : batteryLifePercent > 5 ? BatteryFlag.Low 
                                              : BatteryFlag.Critical;
    }
}
