/*
 * Tests the Eriskay device features against SimulatedEriskay, which exposes three HID interfaces.
 * EriskayService's private discovery is driven by reflection, and each discovered feature is then
 * checked: config sync between RAM and flash, reload after reboot, HID command framing, touch
 * button events, switch output reports and LED animation. Device effects arrive asynchronously, so
 * the tests poll with Eventually rather than assert at once.
 */
using System.Reflection;
using HidSharp;
using HidSharp.Reports;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Buttons;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.HidCmdFeatures;
using SyreVan.EriskayLib.LEDs;

namespace SyreVan.EriskayLib.Tests;

public class EriskayLibTests
{
    /// <summary>
    /// EriskayService's own discovery step for each HID device it enumerates (HidSharp's device list
    /// holds no device here): every usage of every device item goes to its feature factory.
    /// </summary>
    private static async Task<List<IEriskayDeviceFeature>> Discover(params HidDevice[] devices)
    {
        // The method is private and returns a Task, so it is fetched by reflection, invoked
        // without an instance, and awaited after the cast.
        var addFeatureServices = typeof(EriskayService).GetMethod("AddFeatureServices", BindingFlags.NonPublic | BindingFlags.Static)!;
        var features = new List<IEriskayDeviceFeature>();
        foreach (var device in devices)
        {
            var descriptor = device.GetReportDescriptor();
            foreach (var deviceItem in descriptor.DeviceItems)
            {
                foreach (var usage in deviceItem.Usages.GetAllValues().Cast<EriskayUsageId>())
                {
                    // The argument order must match the private method's parameters; a mismatch
                    // fails at Invoke, not at compile time.
                    await (Task)addFeatureServices.Invoke(null, [features, usage, device, deviceItem, descriptor])!;
                }
            }
        }
        return features;
    }

    /// <summary>
    /// Discovery across all three interfaces must yield exactly one feature of type T, or Single
    /// throws.
    /// </summary>
    private static async Task<T> Feature<T>(SimulatedEriskay device) where T : class =>
        (await Discover(device.HidCmd, device.Ssj, device.Touch)).OfType<T>().Single();

    /// <summary>
    /// Polls up to 200 times with 10 ms pauses, about two seconds, then asserts once more so that a
    /// timeout fails as a false condition.
    /// </summary>
    private static async Task Eventually(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            await Task.Delay(10);
        }
        Assert.True(condition());
    }

    [Fact]
    public async Task Discovery_FindsEachFeatureTheDeviceDescribes()
    {
        var device = new SimulatedEriskay();

        var features = await Discover(device.HidCmd, device.Ssj, device.Touch);

        Assert.Single(features.OfType<IEriskayHidCmd>());
        Assert.Single(features.OfType<IEriskayConfig>());
        Assert.Equal(2, features.OfType<IEriskaySwitches>().Single().ButtonCount);
        Assert.Equal(2, features.OfType<IEriskaySwitchOutput>().Single().SwitchCount);
        Assert.Equal(SimulatedEriskay.LedCount, features.OfType<IEriskayTouchButtons>().Single().ButtonCount);
        Assert.Equal(SimulatedEriskay.LedCount, features.OfType<IEriskayLeds>().Single().LedCount);
        // Discovery sends just these two commands, in this order.
        Assert.Equal([HidCommand.GetSupportedFeatures, HidCommand.GetConfig], device.Commands);
    }

    [Fact]
    public async Task Discovery_NoConfigFeatureWhenTheDeviceSupportsNone()
    {
        var device = new SimulatedEriskay();
        // With no supported features listed, discovery offers no config feature but still offers
        // the HID command one.
        device.SupportedFeatures.Clear();

        var features = await Discover(device.HidCmd);

        Assert.Empty(features.OfType<IEriskayConfig>());
        Assert.Single(features.OfType<IEriskayHidCmd>());
    }

    [Fact]
    public async Task Config_ChangesReachTheDeviceAndAreSavedToFlash()
    {
        var device = new SimulatedEriskay();
        var config = await Feature<IEriskayConfig>(device);
        Assert.True(config.IsBatteryChargingLimitEnabled);
        Assert.Equal(TimeSpan.FromSeconds(2), config.HoldToTurnOnTime);

        config.IsFastChargingEnabled = true;
        config.AreVolumeKeysEnabled = false;
        config.HoldToTurnOffTime = TimeSpan.FromSeconds(30);
        // Setters reach the device asynchronously, so the RAM copy is polled; the flash copy stays
        // as it was until the save request.
        await Eventually(() => device.RamConfig.HmiSwitchPortConfig.HoldToTurnOffTime == 10000 && device.RamConfig.BmsConfig.FastCharging);
        Assert.False(device.RamConfig.HmiButtonConfig.VolumeKeysEnabled);
        Assert.False(device.FlashConfig.BmsConfig.FastCharging);

        await config.SendSaveConfigToFlashRequest();

        // After saving, the flash and RAM configs compare equal.
        Assert.Equal(device.RamConfig, device.FlashConfig);
    }

    [Fact]
    public async Task Reboot_ReloadsTheConfigTheDeviceKeptInFlash()
    {
        var device = new SimulatedEriskay();
        var features = await Discover(device.HidCmd);
        var hidCmd = features.OfType<EriskayHidCmd>().Single();
        var config = features.OfType<IEriskayConfig>().Single();
        config.IsBatteryChargingLimitEnabled = false;
        await Eventually(() => !device.RamConfig.BmsConfig.ChargingLimit);

        await hidCmd.RequestReboot();
        // The device kept the unsaved change only in RAM, so the config reloaded after the reboot
        // has the charging limit on again.
        await ((INotifyReboot)config).OnReboot();

        Assert.True(config.IsBatteryChargingLimitEnabled);
        // After the three commands sent before the reboot, the reboot is followed by the same two
        // discovery commands.
        Assert.Equal([HidCommand.Reboot, HidCommand.GetSupportedFeatures, HidCommand.GetConfig], device.Commands.Skip(3).Take(3));
    }

    [Fact]
    public async Task HidCmd_ErrorReturnCodesGiveNoAnswerAndReportsKeepTheirLength()
    {
        var device = new SimulatedEriskay();
        var hidCmd = await Feature<IEriskayHidCmd>(device);

        // A command that the simulated device answers with an error return code gives null rather
        // than a response.
        Assert.Null(await hidCmd.SendHidCommand(HidCommand.RpbPairStart));
        Assert.Equal(HidCommandReturnCode.Success, (await hidCmd.SendHidCommand(HidCommand.GetConfig))!.ReturnCode);

        // Report layout: id 2, data length 2, the data, then zero padding to 64 bytes, so the
        // first five bytes are 2, 2, 8, 3, 0.
        byte[] report = new ProtobufMessage(2, [8, 3], 64);
        Assert.Equal(64, report.Length);
        Assert.Equal([2, 2, 8, 3, 0], report[..5]);
        Assert.Equal([8, 3], ProtobufMessage.FromBytes(report).ProtobufData);
        // 63 data bytes plus the two header bytes exceed 64, so construction throws.
        Assert.Throws<InvalidDataException>(() => new ProtobufMessage(2, new byte[63], 64));
    }

    [Fact]
    public async Task TouchButtons_PressesAndReleasesAreReported()
    {
        var device = new SimulatedEriskay();
        var buttons = await Feature<IEriskayTouchButtons>(device);
        var events = new List<HidButtonEvent>();
        // The list is locked because events can be added while the test polls its count.
        buttons.ButtonEvent += (_, e) => { lock (events) events.Add(e); };

        device.SetTouchButton(2, true);
        await Eventually(() => events.Count == 1);
        device.SetTouchButton(2, false);
        await Eventually(() => events.Count == 2);
        // Two buttons that change in one report are both reported.
        device.SetTouchButtons(0, true, otherIndex: 4);
        await Eventually(() => events.Count == 4);

        // Buttons are numbered from 1, as the accessible button definitions number them.
        Assert.Equal([(SimulatedEriskay.TouchInId, 3, true), (SimulatedEriskay.TouchInId, 3, false),
                (SimulatedEriskay.TouchInId, 1, true), (SimulatedEriskay.TouchInId, 5, true)],
            events.Select(e => (e.ReportId, e.ButtonIndex, e.IsPressed)));
    }

    [Fact]
    public async Task SwitchOutput_PressIsSentAsDownThenUpWhileEnabled()
    {
        var device = new SimulatedEriskay();
        var output = await Feature<IEriskaySwitchOutput>(device);

        // Report layout: id 4, enabled mask, pressed mask. Enabling switch 1 sets bit 0b10, and
        // the expected reports are that mask with nothing pressed, then pressed, then released.
        output.UpdateSwitchOutputEnabledState(1, true);
        output.SendPressEvent(1);
        output.SendPressEvent(5);

        await Eventually(() => device.SwitchOutputReports.Count >= 3);
        Assert.Equal([[4, 0b10, 0], [4, 0b10, 0b10], [4, 0b10, 0]], device.SwitchOutputReports.Take(3));
        Assert.True(output.GetSwitchOutputEnabledState(1));
        Assert.False(output.GetSwitchOutputEnabledState(0));
    }

    [Fact]
    public async Task Leds_AnimateToTheTargetColourAndLeaveTheOthers()
    {
        var device = new SimulatedEriskay();
        var leds = await Feature<IEriskayLeds>(device);

        await leds.SetLed(3, new LedColor { R = 200, G = 100, B = 50 }, TimeSpan.FromMilliseconds(200));

        await Eventually(() => device.Leds(3).SequenceEqual(new byte[] { 200, 100, 50 }));
        // Each frame is one leading byte and then three bytes per LED, so LED 3's red sits at 1 +
        // 3 * 3 = 10.
        var reds = device.LedFrames.Select(f => f[1 + 3 * 3]).ToList();
        Assert.True(reds.Count >= 3);
        Assert.True(reds[0] < 200);
        // Red rises in non-decreasing steps over the 200 ms animation and starts below the target.
        Assert.Equal(reds.OrderBy(r => r), reds);
        Assert.All(device.LedFrames, f => Assert.Equal(1 + 3 * SimulatedEriskay.LedCount, f.Length));
        Assert.Equal([0, 0, 0], device.Leds(2));

        // A zero duration still reaches the target, which the poll below confirms.
        await leds.SetLeds([0, 1], new LedColor { G = 255 }, TimeSpan.Zero);
        await Eventually(() => device.Leds(1).SequenceEqual(new byte[] { 0, 255, 0 }));
        await leds.SetLed(8, new LedColor { R = 1 });
    }

    [Fact]
    public async Task Leds_ANewColourForALedEndsTheAnimationItReplaces()
    {
        var leds = await Feature<IEriskayLeds>(new SimulatedEriskay());
        var first = leds.SetLed(2, new LedColor { R = 255 }, TimeSpan.FromSeconds(1));
        await leds.SetLed(2, new LedColor { G = 255 }, TimeSpan.Zero);
        // The first call was not awaited; replacing that LED's colour must complete its task.
        await Eventually(() => first.IsCompleted);
    }

    [Fact]
    public void Leds_MinToMaxDurationScalesByTheLargestChange()
    {
        var full = TimeSpan.FromMilliseconds(400);
        // The largest channel change is B, from 0 to 127, so 400 ms scales to 400 * 127 / 255 ≈
        // 199.2 ms; G's change of 10 does not count.
        Assert.Equal(400 * 127 / 255.0, full.ToActualDurationTime(AnimationDurationType.MinToMax, new LedColor { G = 20 }, new LedColor { B = 127, G = 10 }).TotalMilliseconds, 3);
        // Absolute keeps the given duration whatever the colours.
        Assert.Equal(full, full.ToActualDurationTime(AnimationDurationType.Absolute, default, new LedColor { R = 1 }));
    }
}
