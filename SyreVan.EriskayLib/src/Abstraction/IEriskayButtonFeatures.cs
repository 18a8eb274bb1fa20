namespace SyreVan.EriskayLib.Abstraction;

/// <summary>The switch ports of the device.</summary>
public interface IEriskaySwitches : IEriskayButtons
{
}

/// <summary>The touch buttons of the device.</summary>
public interface IEriskayTouchButtons : IEriskayButtons
{
}

/// <summary>The remote power button paired with the device.</summary>
public interface IEriskayRemotePowerButton : IEriskayButtons
{
}
