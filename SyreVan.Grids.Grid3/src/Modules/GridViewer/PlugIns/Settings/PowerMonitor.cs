/*
 * Stand-in for the operating system's power service: the batteries and mains supply, the power plan and
 * turning the screen off. It reads the power supplies the kernel lists under sysfs (SYSFS_PATH, else
 * /sys): each battery's charge and whether it is charging, and whether mains power is on; it looks again
 * at each interval and tells when the status changed. There is no power plan or screen to control here:
 * it holds the plan it was set to and notes that the screen was turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  public class PowerMonitor : IPowerMonitor, IDisposable
  {
    private readonly System.Threading.Timer _timer;
    private string _lastStatus;

    public PowerMonitor(TimeSpan interval)
    {
      _lastStatus = Describe(GetPowerStatus());
      _timer = new System.Threading.Timer(_ => CheckStatus(), null, interval, interval);
    }

    public event EventHandler PowerStatusChanged;

    /// <summary>The power plan last set.</summary>
    public PowerOption PowerOption { get; private set; } = PowerOption.Balanced;

    /// <summary>Whether the screen was turned off.</summary>
    public bool IsScreenOff { get; private set; }

    public bool SetPowerOption(PowerOption option)
    {
      PowerOption = option;
      return true;
    }

    public void TurnScreenOff()
    {
      IsScreenOff = true;
      Logger.Instance.Info("The screen was turned off.");
    }

    public PowerStatus GetPowerStatus()
    {
      var supplies = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("SYSFS_PATH") ?? "/sys", "class", "power_supply"));
      var batteries = new List<BatteryInfo>();
      var pluggedIn = false;
      if (supplies.Exists)
      {
        foreach (var supply in supplies.GetDirectories().OrderBy(d => d.Name, StringComparer.Ordinal))
        {
          var type = Read(supply, "type");
          if (type == "Mains" || type == "USB")
          {
            pluggedIn |= Read(supply, "online") == "1";
          }
          else if (type == "Battery" && Read(supply, "present") != "0" && byte.TryParse(Read(supply, "capacity"), out var capacity))
          {
            var status = Read(supply, "status");
            batteries.Add(new BatteryInfo(supply.Name,
                                          status == "Charging" ? BatteryStatus.Charging : BatteryStatus.Discharing,
                                          Math.Min(capacity, (byte)100)));
          }
        }
      }

      if (!batteries.Any())
      {
        return new PowerStatus { IsPluggedIn = pluggedIn, BatteryFlag = BatteryFlag.NoSystemBattery, BatteryLifePercent = 255, Batteries = batteries };
      }

      var percent = (byte)Math.Round(batteries.Average(b => (double)b.BatteryLifePercent));
      var flag = new BatteryInfo(null, BatteryStatus.NotDetected, percent).BatteryFlag;
      if (batteries.Any(b => b.Status == BatteryStatus.Charging))
        flag |= BatteryFlag.Charging;
      return new PowerStatus { IsPluggedIn = pluggedIn, BatteryFlag = flag, BatteryLifePercent = percent, Batteries = batteries };
    }

    private void CheckStatus()
    {
      var status = Describe(GetPowerStatus());
      if (status != Interlocked.Exchange(ref _lastStatus, status))
        PowerStatusChanged?.Invoke(this, EventArgs.Empty);
    }

    private static string Describe(PowerStatus status) =>
      $"{status.IsPluggedIn} {status.BatteryFlag} {status.BatteryLifePercent} " + string.Join(" ", status.Batteries.Select(b => $"{b.Name}:{b.Status}:{b.BatteryLifePercent}"));

    private static string Read(DirectoryInfo supply, string name)
    {
      var path = Path.Combine(supply.FullName, name);
      return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
    }

    public void Dispose() => _timer.Dispose();
  }
}
